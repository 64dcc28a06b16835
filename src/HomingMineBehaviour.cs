/*
 * Runs a homing mine attack. It first holds still for _chargeUpTime, then picks a landing point on
 * ground geometry near the closest target and flies there. It may bounce to new points, and
 * finally snaps onto the surface and either plays an explosion or terminates. The landing point
 * comes from a raycast cast from the target onward along the mine-to-target line, so CanExecute
 * only passes when such a surface is in range. Priority is raised to _chargePriority when movement
 * starts and restored on termination.
 */
using UnityEngine;

public class HomingMineBehaviour : FlyingTargetActionBehaviour
{
    public float _chargeUpTime;
    public float _moveSpeed;
    public float _explosionOffset;
    public string _chargeUpAnimation;
    public string _chargeMoveAnimation;
    public string _explosionAnimation;
    public string _bounceStartAnimation;
    public RotateToMatchVelocity _rotateFunctor;
    public int _chargePriority;
    public float _maxDistanceTolerance = 5.0f;
    public int _nbBounces = 1;
    public float _bounceDecceleration = 40.0f;
    public float _bounceMaxDistanceMultiplier = 1.5f;

    private float _attackTimer;
    private Vector2 _targetPoint;
    private bool _refreshedTargetPoint;
    private bool _hasReachedTarget;
    private Vector2 _endDirection;
    private bool _hasStartedAttack;
    private int _initialPriority;
    private int _bounceCounter;
    private bool _isBouncing;

    public int nbBounces
    {
        get { return _nbBounces; }
        set
        {
            _nbBounces = value;            
        }
    }

    /// <summary>
    /// Stores the configured priority before the base Awake so TerminateInternal can restore it
    /// after a charge.
    /// </summary>
    protected override void Awake()
    {
        _initialPriority = _priority;
        base.Awake();
    }

    protected override void InitiateInternal()
    {
        _rotateFunctor.enabled = false;
        
        _refreshedTargetPoint = false;
        _hasReachedTarget = false;
        _hasStartedAttack = false;
        _isBouncing = false;

        _attackTimer = 0.0f;
        _bounceCounter = 0;

        base.InitiateInternal();
    }

    void ChargeUp()
    {
        _manager.physicsManager.ChangeVelocityInternal(Vector2.zero);

        _animationName = _chargeUpAnimation;
    }

    void MoveTowardTarget()
    {
        _hasStartedAttack = true;
        _rotateFunctor.enabled = true;

        _animationName = _chargeMoveAnimation;
        
        // The point counts as reached within one frame of travel at _moveSpeed, which avoids
        // overshooting.
        _hasReachedTarget = Vector2.Distance(_targetPoint, _rbProxy.position) <= (_moveSpeed * Time.deltaTime);
        if (_hasReachedTarget == false)
        {            
            Vector2 direction = (_targetPoint - _rbProxy.position).normalized;
            // RotateToMatchVelocity orients the body, so _direction stays at right.
            _direction = Vector2.right;

            _lastActiveDirection = direction;

            Vector2 velocity = _moveSpeed * _lastActiveDirection;
            _manager.physicsManager.ApplyInternalImpulse(velocity, false);
        }
        else
        {
            // With _nbBounces 1, the first arrival makes the counter 1, which is not below 1, so
            // no bounce follows. With 3, the first two arrivals try a bounce search with the range
            // multiplied by _bounceMaxDistanceMultiplier.
            _bounceCounter ++;

            bool success = false;
            if (_bounceCounter < _nbBounces)
            {
                success = UpdateTargetPoint(_bounceMaxDistanceMultiplier);
            }

            if (success == false)
            {
                _direction =  _endDirection;  

                _lastActiveDirection = _endDirection;

                _rotateFunctor.enabled = false;

                _manager.physicsManager.ApplyInternalImpulse(Vector2.zero, false);

                // Snaps onto the hit point, then shifts along the best animation direction for the
                // surface normal by _explosionOffset times the world y scale.
                _rbProxy.position = _targetPoint;
                _attackTimer = 0.0f;
                _rbProxy.position += GetBestAnimDirection(_endDirection) * _explosionOffset * transform.lossyScale.y;
                // An empty explosion animation name ends the behaviour immediately.
                if (_explosionAnimation != string.Empty)
                {
                    _animationName = _explosionAnimation;
                }
                else
                {
                    Terminate();
                }
            }
            else
            {
                // Clearing _hasReachedTarget with _isBouncing set makes ExecuteInternal decelerate
                // until the bounce animation completes.
                _isBouncing = true;
                _animationName = _bounceStartAnimation;
                _hasReachedTarget = false;
            }
        }
    }

    protected override void ExecuteInternal()
    {
        // After the final landing this stays true, so nothing runs here while the explosion
        // animation plays out.
        if (_hasReachedTarget == false)
        {
            if (_attackTimer < _chargeUpTime) {
                _attackTimer += Time.deltaTime;
                ChargeUp();
            }
            else if (_isBouncing == false)
            {
                // Re-aims once when the charge-up ends, so the point reflects where the target is
                // then rather than at CanExecute time.
                if (_refreshedTargetPoint == false)
                {
                    UpdateTargetPoint();
                    _refreshedTargetPoint = true;
                    _priority = _chargePriority;
                }

                MoveTowardTarget();
            }
            else
            {
                // MoveTowards lowers the speed by at most _bounceDecceleration * deltaTime and
                // never past zero.
                _manager.physicsManager.ApplyInternalImpulse(Vector2.MoveTowards(_rbProxy.velocity, Vector2.zero, _bounceDecceleration * Time.deltaTime), false);
            }
        }
      
    }

    protected override void TerminateInternal()
    {
        _rotateFunctor.enabled = false;
        _hasStartedAttack = false;
        _priority = _initialPriority;

        base.TerminateInternal();
    }

    public override bool CanTurn()
    {
        return _hasStartedAttack == false;
    }

    /// <summary>
    /// Returns true and sets the point and normal only when a ray on layer 16 hits within
    /// _maxDistanceTolerance times the multiplier (defaults 5 and 1.5 give 7.5 for bounces).
    /// fraction &gt; 0 drops hits at the ray origin, and "NonStickySurface" tags on the collider or
    /// its rigidbody reject the hit. On failure the previous point is kept.
    /// </summary>
    private bool UpdateTargetPoint(float maxDistanceMutliplier = 1.0f)
    {
        Vector2 targetPosition = _target.GetClosestTarget(transform, float.MaxValue).transform.position;
        Vector2 targetDirection = targetPosition - _rbProxy.position;

        int groundLayerMask = GameUtil.GetLayerMaskFromLayer(16);
        RaycastHit2D hit = Physics2D.Raycast(targetPosition, targetDirection, _maxDistanceTolerance * maxDistanceMutliplier, groundLayerMask);
        if (hit.collider != null && hit.fraction > 0)
        {            
            if (hit.collider.attachedRigidbody == null || hit.collider.attachedRigidbody.tag != "NonStickySurface")
            {
                if (hit.collider.tag != "NonStickySurface")
                {
                    _targetPoint = hit.point;
                    _endDirection = hit.normal;
                    _direction = _targetPoint - _endDirection;
                    return true;
                }
            }            
        }

        return false;
    }


    /// <summary>
    /// When the bounce-start clip finishes, a new point is chosen at the base range and flight
    /// resumes; other clips go to the base handling.
    /// </summary>
    protected override void AnimationComplete()
    {
        if (_animationName == _bounceStartAnimation)
        {
            UpdateTargetPoint();
            _isBouncing = false;
        }
        else
        {
            base.AnimationComplete();
        }
    }

    public override bool CanExecute()
    {        
        if (base.CanExecute() == false)
        {
            return false;
        }

        // Besides gating, this call sets _targetPoint and _endDirection as a side effect.
        return UpdateTargetPoint();
    }
}
