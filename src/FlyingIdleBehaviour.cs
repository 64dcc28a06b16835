/*
 * Holds a flying enemy still each frame while turning it to face the closest target, whose
 * Rigidbody2D supplies the position.
 */
using UnityEngine;

public class FlyingIdleBehaviour : IdleBehaviour
{    
    public ObjectTarget _target;

    protected override void ExecuteInternal()
    {
        _manager.physicsManager.ChangeVelocityInternal(Vector2.zero);

        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
        Rigidbody2D targetRb = target.GetComponent<Rigidbody2D>();
        _direction = (targetRb.position - _rbProxy.position).normalized;
        _lastActiveDirection = _direction;
    }
}
