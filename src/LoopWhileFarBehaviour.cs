/*
 * Keeps an enemy in a looping animation while the closest target stays outside a box of
 * _minDistanceX by _minDistanceY around it. At each "CanEndLoop" animation event, it switches to
 * the out animation if the target has come close or the object is inactive in the hierarchy.
 * Damage taken while executing terminates the loop and, with a positive cooldown, blocks
 * restarting for _cooldownWhenDamaged seconds.
 */
using UnityEngine;

public class LoopWhileFarBehaviour : BaseBehaviour
{
    public string _loopAnimation;
    public string _outAnimation;

    public float _minDistanceX = 100.0f;
    public float _minDistanceY = 50.0f;
    public float _cooldownWhenDamaged = 5.0f;


    public ObjectTarget _target;

    private Pawn _pawn;
    private float _lastDamagedTime;

    protected override void Awake()
    {
        base.Awake();

        // The Pawn is found among the root's children here, since OnEnable subscribes to it right
        // after.
        _pawn = _objectRoot.GetComponentInChildren<Pawn>();
    }

    protected override void OnEnable()
    {
        // The subscription is paired with the removal in OnDisable, so damage is only handled
        // while enabled.
        _pawn.Damaged += PawnDamaged;

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        _pawn.Damaged -= PawnDamaged;

        base.OnDisable();
    }

    protected override void InitiateInternal()
    {
        base.InitiateInternal();

        _animationName = _loopAnimation;
    }

    public override bool CanExecute()
    {
        // With the default 5 second cooldown, a hit at time 10 blocks restarting until time 15.
        return IsTargetClose() == false && Time.time - _lastDamagedTime >= _cooldownWhenDamaged;
    }

    protected override void ExecuteInternal()
    {
        base.ExecuteInternal();
    }

    bool IsTargetClose()
    {
        Vector2 target = _target.GetClosestTarget(transform, float.MaxValue).transform.position;
        // The target is close only when both axes are within limits. For example, with the
        // defaults, 80 horizontally and 60 vertically is not close.
        if (Mathf.Abs(_rbProxy.position.x - target.x) <= _minDistanceX)
        {
            if (Mathf.Abs(_rbProxy.position.y - target.y) <= _minDistanceY)
            {
                return true;
            }
        }

        return false;
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        if (_animationName == _loopAnimation && eventName == "CanEndLoop")
        {
            Vector2 target = _target.GetClosestTarget(transform, float.MaxValue).transform.position;
            if (gameObject.activeInHierarchy == false || IsTargetClose() == true)
            {
                _animationName = _outAnimation;                
            }
        }
    }

    void PawnDamaged(DamageDefine damageDefine)
    {
        // Damage outside execution is ignored and does not start the cooldown.
        if (_isExecuting == true)
        {
            if (_cooldownWhenDamaged > 0)
            {
                _lastDamagedTime = Time.time;
            }

            Terminate();
        }
    }
}
