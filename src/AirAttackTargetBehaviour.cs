/*
 * Airborne form of the base attack behaviour. It can start only while the physics manager reports
 * flying. It disables the body collider for the whole attack and restores it on termination. It
 * allows upward momentum, and decelerates at a quarter of the base rate.
 */
using UnityEngine;

public class AirAttackTargetBehaviour : AttackTargetBehaviour
{
    public bool _lockVelocityAtZero = true;

    public override bool CanExecute()
    {
        return _manager.physicsManager._isFlying && base.CanExecute();
    }

    protected override void InitiateInternal()
    {
        _manager.physicsManager.ApplyExternalImpulse(Vector2.zero);
        _manager.physicsManager._bodyCollider.enabled = false;
        _manager.physicsManager._isFlying = true;
        base.InitiateInternal();
    }

    protected override bool AllowUpwardMomentum()
    {
        return true;
    }

    protected override bool FlyingSetVelocityToZero()
    {
        return _lockVelocityAtZero;
    }

    protected override void TerminateInternal()
    {
        // Undoes the collider and flying changes made in InitiateInternal, so after an attack the
        // body is left grounded even though CanExecute required flying.
        _manager.physicsManager._bodyCollider.enabled = true;
        _manager.physicsManager._isFlying = false;

        base.TerminateInternal();
    }

    protected override float GetDeccelerationSpeed()
    {
        // For example, a base deceleration of 8 becomes 2.
        return base.GetDeccelerationSpeed() / 4;
    }
}
