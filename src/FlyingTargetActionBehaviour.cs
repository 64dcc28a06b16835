/*
 * Base for flying actions aimed at the closest target. It faces the target at start, and every
 * frame too unless _onlySetDirectionAtStart is set. It applies whatever velocity a subclass
 * returns (zero here) and writes the target position into the manager's behaviourTarget.
 */
using UnityEngine;

public class FlyingTargetActionBehaviour : CooldownBehaviour
{    
    public ObjectTarget _target;
    public float _distance;
    public float _minDistance;
    public bool _onlySetDirectionAtStart;

    protected override void InitiateInternal()
    {        
        UpdateDirection();

        base.InitiateInternal();
    }

    protected override void ExecuteInternal()
    {
        // The velocity is computed before UpdateDirection, so GetExecutionVelocity sees the facing
        // from the previous update.
        _manager.physicsManager.ChangeVelocityInternal(GetExecutionVelocity());

        if (_onlySetDirectionAtStart == false)
        {
            UpdateDirection();
        }
    }

    protected virtual Vector2 GetExecutionVelocity()
    {
        return Vector2.zero;
    }

    private void UpdateDirection()
    {
        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);

        _manager.behaviourTarget = target.transform.position;
        _direction = ((Vector2)target.transform.position - _rbProxy.position).normalized;
        _lastActiveDirection = _direction;
    }

    public override bool CanExecute()
    {
        if (base.CanExecute() == false)
        {
            return false;
        }

        GameObject target = _target.GetClosestTarget(transform, _distance);
        if (target != null)
        {
            float sqrDistance = ((Vector2)target.transform.position - _rbProxy.position).sqrMagnitude;
            // Allows the action only inside the ring between _minDistance and _distance, compared
            // on squared lengths. For example, distance 10 and min 2 accept squared distances
            // strictly between 4 and 100.
            return sqrDistance < _distance * _distance && sqrDistance > _minDistance * _minDistance;
        }

        return false;
    }
}
