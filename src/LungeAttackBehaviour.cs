/*
 * Performs a ground lunge at the closest target. Animation events drive it: "StartMoving" sets a
 * randomised horizontal and vertical velocity and the horizontal speed is held until "StopMoving",
 * then decays. After "CanStop", landing (when _stopWhenReachGround is set) or wall contact ends
 * the lunge. It starts only when the target, projected _timeAdjustement seconds ahead, is within
 * range, the enemy is grounded and not flying, and a layer 16 linecast to the target is clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class LungeAttackBehaviour : AttackBehaviour
{    
    public ObjectTarget _target;
    public float _horizontalAttackDistance = 20.0f;
    public float _verticalAttackDistance = 5.0f;
    public float _lungeSpeed = 30.0f;
    public float _verticalRatio = 1.0f;
    public float _deccelerationSpeed = 30.0f;
    public float _maxBonusRange;
    public float _attackRandomness;
    public float _timeAdjustement = 0.5f;
    public bool _stopWhenReachGround = true;
    public List<string> _availableSuffixes = new List<string>();

    private float _speed;
    private bool _canStop;
    private float _bonusRange;
    private string _baseAnimationName;

    protected override void Awake()
    {
        // Rolled here as well as in InitiateInternal, so the range check has a bonus before the
        // first attack.
        _bonusRange = _maxBonusRange * Random.value;
        // The base name is captured once, so suffixes never stack across attacks.
        _baseAnimationName = _animationName;
        base.Awake();
    }

    protected virtual void SelectAnimationName()
    {
        if (_availableSuffixes.Count > 0)
        {
            // For example, base "Lunge" with suffixes A and B gives "Lunge_A" or "Lunge_B"; the
            // int Range excludes Count.
            _animationName = _baseAnimationName + "_" + _availableSuffixes[Random.Range(0, _availableSuffixes.Count)];
        }
    }

    protected override void InitiateInternal()
    {
        SelectAnimationName();

        _speed = 0.0f;
        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
        // Only the sign of x in this direction is later used to drive the lunge.
        _direction = (Vector2)(target.transform.position - transform.position);
        _direction.Normalize();
        _lastActiveDirection = _direction;
        _canStop = false;
        _bonusRange = _maxBonusRange * Random.value;

        base.InitiateInternal();
    }

    protected override void ExecuteInternal()
    {
        if (_speed > 0.0f)
        {
            // Vertical velocity is left to the physics, so gravity shapes the arc.
            _manager.physicsManager.ChangeVelocityInternal(new Vector2(_speed * Mathf.Sign(_lastActiveDirection.x), _rbProxy.velocity.y));
        }
        else
        {
            // Reduces |vx| by at most _deccelerationSpeed * deltaTime, clamping at zero. For
            // example, -10 with 30 and 0.02 becomes -9.4.
            float xVelocity = _rbProxy.velocity.x - Mathf.Sign(_rbProxy.velocity.x) * Mathf.Min(Mathf.Abs(_rbProxy.velocity.x), _deccelerationSpeed * Time.deltaTime);
            _manager.physicsManager.ChangeVelocityInternal(new Vector2(xVelocity, _rbProxy.velocity.y));
        }

        if (_canStop == true)
        {
            if (((_stopWhenReachGround == true) && (_manager.physicsManager.isGrounded == true)) || (_manager.physicsManager.isTouchingWall == true))
            {
                Terminate();
            }
        }
    }

    protected override void TerminateInternal()
    {   
        base.TerminateInternal();
    }

    protected virtual bool AttackCanExecute()
    {        
        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
        Rigidbody2D targetRb = target.GetComponent<Rigidbody2D>();
        // The target must have a Rigidbody2D, since its velocity projects the position
        // _timeAdjustement seconds ahead.
        float _horizontalDistance = Mathf.Abs(target.transform.position.x + _timeAdjustement * targetRb.velocity.x - transform.position.x);
        float verticalDistance = Mathf.Abs(target.transform.position.y + _timeAdjustement * targetRb.velocity.y - transform.position.y);
        // For example, the default 20 horizontal range plus a bonus of up to _maxBonusRange, and a
        // 5 unit vertical range.
        bool withinDistance = _horizontalDistance <= (_horizontalAttackDistance + _bonusRange) && verticalDistance <= _verticalAttackDistance && _manager.physicsManager._isFlying == false  && _manager.physicsManager.isGrounded == true;
        if (withinDistance == true)
        {
            int groundLayerMask = GameUtil.GetLayerMaskFromLayer(16);
            RaycastHit2D result = Physics2D.Linecast(_rbProxy.position, (Vector2)target.transform.position, groundLayerMask);
            if (result.collider != null)
            {
                withinDistance = false;
            }
        }

        return withinDistance;
    }

    public override bool CanExecute()
    {      
        return base.CanExecute() && AttackCanExecute();
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        if (eventName == "CanStop")
        {
            _canStop = true;
        }

        if (eventName == "StartMoving")
        {
            // The factor is 1 ± _attackRandomness / 2. For example, speed 30 with 0.2 gives 27 to
            // 33, and the vertical part rolls its own factor.
            _speed = _lungeSpeed * (1.0f + (Random.value - 0.5f) * _attackRandomness);
            _manager.physicsManager.ChangeVelocityInternal(new Vector2(_speed * Mathf.Sign(_lastActiveDirection.x), _verticalRatio * _speed * (1.0f + (Random.value - 0.5f) * _attackRandomness)));
        }

        if (eventName == "StopMoving")
        {
            _speed = 0.0f;
        }
    }
}
