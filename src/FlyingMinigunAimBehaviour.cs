/*
 * Runs a timed aiming loop for a flying enemy. During the loop it drifts at _movementSpeed toward
 * a point offset from the closest target. When the timer expires, it swaps the aim spline object
 * for the return one and terminates once that spline reaches its target value.
 */
using UnityEngine;

public class FlyingMinigunAimBehaviour : FlyingTimedLoopBehaviour
{        
    public AimSplineObjectOnTarget _aimFunctor;
    public ReturnSplineToValue _endFunctor;
    public Vector2 _desiredOffset;
    public float _movementSpeed;

    private bool _isEnding;

    protected override void InitiateInternal()
    {
        _aimFunctor.gameObject.SetActive(true);
        _endFunctor.gameObject.SetActive(false);
        _isEnding = false;
        
        base.InitiateInternal();
    }

    protected override Vector2 GetExecutionVelocity()
    {
        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
        Vector2 desiredOffset = _desiredOffset;
        // The x offset is negated when facing right. For example, offset (5, 2) facing right aims
        // at the target plus (-5, 2).
        desiredOffset.x = (_direction.x > 0.0f) ? -desiredOffset.x : desiredOffset.x;
        Vector2 direction = ((Vector2)target.transform.position + desiredOffset - _rbProxy.position).normalized;
        return direction * _movementSpeed;
    }

    protected override void LoopEnd()
    {
        if (_isEnding == false)
        {
            _aimFunctor.gameObject.SetActive(false);
            _endFunctor.gameObject.SetActive(true);
            _isEnding = true;
        }

        // LoopEnd is called every frame after the timer expires, so this exact equality is
        // rechecked until the progress matches.
        if (_endFunctor._splineFollower.progress == _endFunctor._targetValue)
        {
            Terminate();
        }
    }
}
