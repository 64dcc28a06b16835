/*
 * Free flight. While running, physics treats the player as flying and velocity is steered each
 * frame toward input direction times _speed; disabling the component ends it.
 */
using UnityEngine;

public class PlayerEtherealBehaviour : BaseBehaviour
{
    public float _speed = 5.0f;
    public float _acceleration = -1.0f;

    protected override void OnDisable()
    {
        base.OnDisable();
        Terminate();
    }

    protected override void InitiateInternal()
    {
        _manager.physicsManager._isFlying = true;
        base.InitiateInternal();
    }

    protected override void ExecuteInternal()
    {
        _direction = _manager._controller.GetInputDirection();
        _lastActiveDirection = _direction;

        Vector2 goalVelocity = _speed * _lastActiveDirection;
        Vector2 movement = goalVelocity - _rbProxy.velocity;
        // A positive _acceleration limits the change to _acceleration per second. The default -1
        // jumps straight to the goal velocity.
        Vector2 newVelocity = _rbProxy.velocity + movement.normalized * (_acceleration > 0.0f ? Mathf.Min(movement.magnitude, _acceleration * Time.deltaTime) : movement.magnitude);
        _manager.physicsManager.ChangeVelocityInternal(newVelocity);
    }

    protected override void TerminateInternal()
    {
        _manager.physicsManager._isFlying = false;
        base.TerminateInternal();
    }

    /// <summary>
    /// This reports itself able to run in every case.
    /// </summary>
    public override bool CanExecute()
    {
        return true;
    }
}
