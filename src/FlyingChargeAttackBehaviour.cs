/*
 * Drives a flying enemy through a charge. While the wind-up animation plays, it keeps re-aiming at
 * a point past the closest target. The "StopUpdatingTarget" animation event freezes that point,
 * and "StartCharge" starts the flight toward it at _moveSpeed. Once the point is reached, the
 * enemy brakes to a standstill. The rotate functor's target object is placed far along the aim
 * line so the body faces the charge, and far below it once the point is reached. Turning is
 * refused while the functor is enabled.
 */
using UnityEngine;

public class FlyingChargeAttackBehaviour : FlyingTargetActionBehaviour
{
    public float _extraChargeDistance = 10.0f;
    public float _deccelerationRate = 40.0f;

    public string _moveAnim;
    public string _endAnim;
    public float _moveSpeed;
    public RotateTowardTarget _rotateFunctor;
    public Vector2 _targetOffset;
    public float _attackLead;

    private bool _updatingTarget;
    private bool _hasReachedTarget;
    private bool _isCharging;

    private Vector2 _targetPoint;

    /// <summary>
    /// Resets the phase flags and computes an aim point before the base start, so _targetPoint is
    /// valid from the first frame.
    /// </summary>
    protected override void InitiateInternal()
    {
        _animationName = _moveAnim;
        _rotateFunctor.enabled = true;

        _isCharging = false;
        _hasReachedTarget = false;
        _updatingTarget = true;

        UpdateTargetPoint();

        base.InitiateInternal();
    }

    protected override void ExecuteInternal()
    {
        if (_isCharging == true)
        {
            if (_hasReachedTarget == false)
            {
                // The point counts as reached within one frame of travel, so the body stops
                // instead of overshooting. For example, speed 30 at deltaTime 0.02 gives a radius
                // of 0.6.
                _hasReachedTarget = Vector2.Distance(_targetPoint, _rbProxy.position) <= (_moveSpeed * Time.deltaTime);            
                if (_hasReachedTarget == true)
                {
                    _animationName = _endAnim;
                }
            }

            if (_hasReachedTarget == false)
            {
                Vector2 direction = (_targetPoint - _rbProxy.position).normalized;
                // A rotator with positive speed turns the body itself, so _direction stays at
                // right and facing comes from rotation alone.
                _direction = (_rotateFunctor._rotationSpeed > 0.0f) ? Vector2.right : direction;            
                _lastActiveDirection = direction;

                Vector2 velocity = _moveSpeed * _lastActiveDirection;
                _manager.physicsManager.ApplyInternalImpulse(velocity, false);
            }
            else
            {
                // Moving the rotator target 1000 units below the body turns it downward while it
                // brakes.
                _rotateFunctor._target.transform.position = _rbProxy.position + Vector2.down * 1000.0f;

                // Removes at most _deccelerationRate * deltaTime from the speed along the current
                // heading. The Min clamp makes it reach exactly zero instead of reversing; for
                // example, speed 0.5 with a 0.8 step drops straight to zero.
                _manager.physicsManager.ApplyInternalImpulse(_rbProxy.velocity - _rbProxy.velocity.normalized * Mathf.Min(_rbProxy.velocity.magnitude, _deccelerationRate * Time.deltaTime), false);
                // Once fully stopped, the rotation is released, which also makes CanTurn return
                // true.
                if (_rbProxy.velocity == Vector2.zero)
                {
                    _rotateFunctor.enabled = false;

                    _manager.physicsManager.ApplyInternalImpulse(Vector2.zero, false);
                }
            }
        }
        else if (_updatingTarget == true)
        {
            // Until "StopUpdatingTarget" arrives, the aim follows the target during the wind-up.
            UpdateTargetPoint();
        }
    }

    protected override void TerminateInternal()
    {
        _rotateFunctor.enabled = false;

        base.TerminateInternal();
    }

    public override bool CanTurn()
    {
        return _rotateFunctor.enabled == false;
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        base.EventTriggered(eventName, eventArg);

        if (eventName == "StartCharge")
        {
            _isCharging = true;
        }
        else if (eventName == "StopUpdatingTarget")
        {
            _updatingTarget = false;
        }
    }

    private void UpdateTargetPoint()
    {
        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);            
        Rigidbody2D targetRb = target.GetComponent<Rigidbody2D>();
        // Leads the target by _attackLead seconds of its velocity when it has a Rigidbody2D;
        // otherwise its current position is used.
        Vector2 targetPos = (Vector2)target.transform.position + ((targetRb != null) ? targetRb.velocity * _attackLead : Vector2.zero);

        Vector2 direction = targetPos - _rbProxy.position;
        // Overshoots the target by _extraChargeDistance along the approach line and mirrors
        // _targetOffset.x against the approach side. For example, approaching from the left
        // (direction.x > 0) subtracts _targetOffset.x.
        _targetPoint = targetPos + direction.normalized * _extraChargeDistance + new Vector2(-Mathf.Sign(direction.x) * _targetOffset.x, _targetOffset.y);
        _rotateFunctor._target.transform.position = _targetPoint + direction * 1000.0f;
    }
}
