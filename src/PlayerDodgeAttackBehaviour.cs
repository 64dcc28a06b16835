/*
 * Attack chained out of a dodge. Manager behaviour events signal when an attack may be queued and
 * when it may start. An attack input seen after the first signal is queued in Update, and any
 * later behaviour change clears all three flags. It starts with a minimum horizontal speed and its
 * own deceleration.
 */
using UnityEngine;

public class PlayerDodgeAttackBehaviour : PlayerAttackBehaviour
{
    private bool _canCheckDodge;
    private bool _dodgeAttackQueued;
    private bool _canDodgeAttack;

    public float _deccelerationSpeed = 40.0f;
    public float _minimumStartSpeed = 15.0f;

    protected override void OnEnable()
    {
        base.OnEnable();
        _manager.BehaviourEvent += CheckDodgeAttackCondition;
        _manager.LateBehaviourChanged += ResetDodgeAttack;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _manager.BehaviourEvent -= CheckDodgeAttackCondition;
    }

    private void Update()
    {
        // This uses the base input check, because this class's own CheckAttackCondition only
        // reports the queued flag.
        if (_canCheckDodge && base.CheckAttackCondition())
        {
            _dodgeAttackQueued = true;
        }
    }

    protected override void InitiateInternal()
    {
        // Horizontal speed is at least _minimumStartSpeed along the last facing. For example,
        // velocity.x 5 facing left gives -15, while velocity.x 20 facing left gives -20.
        _manager.physicsManager.ChangeVelocityInternal(new Vector2(Mathf.Sign(_lastActiveDirection.x) * Mathf.Max(Mathf.Abs(_rbProxy.velocity.x), _minimumStartSpeed), _rbProxy.velocity.y));
        base.InitiateInternal();
    }

    protected override float GetDeccelerationSpeed()
    {
        return _deccelerationSpeed;
    }

    protected override bool CheckAttackCondition()
    {
        return _dodgeAttackQueued;
    }

    /// <summary>
    /// The queued input alone is not enough; PLAYER_CAN_DODGE_ATTACK must also have fired since the
    /// last behaviour change.
    /// </summary>
    public override bool CanExecute()
    {
        return base.CanExecute() && _canDodgeAttack;
    }

    private void ResetDodgeAttack(BaseBehaviour newBehaviour)
    {
        _canDodgeAttack = false;
        _canCheckDodge = false;
        _dodgeAttackQueued = false;
    }

    private void CheckDodgeAttackCondition(BehaviourEventType behaviourEvent)
    {
        if (behaviourEvent == BehaviourEventType.PLAYER_CAN_QUEUE_DODGE_ATTACK)
        {
            _canCheckDodge = true;
        }

        if (behaviourEvent == BehaviourEventType.PLAYER_CAN_DODGE_ATTACK)
        {
            _canDodgeAttack = true;
        }
    }
}
