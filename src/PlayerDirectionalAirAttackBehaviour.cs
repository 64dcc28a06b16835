/*
 * Air attack that starts only on an Attack press while airborne, with the stick pointing close to
 * _requiredDirection. When _canTerminateWithDodge is set, a Dodge press during the attack ends it
 * early and releases the gravity lock.
 */
using UnityEngine;

public class PlayerDirectionalAirAttackBehaviour : PlayerAirAttackBehaviour
{
    public Vector2 _requiredDirection;
    public bool _canTerminateWithDodge;
    //Sloppy tolerance, but since vector2 comparison is poop this is needed. New Input can't come soon enough :-()
    public float _tolerance = 0.2f;

    protected override void ExecuteInternal()
    {
        base.ExecuteInternal();

        if (_canTerminateWithDodge)
        {
            if (_manager._controller.GetButtonDown("Dodge"))
            {
                // The dodge cancel keeps horizontal speed but zeroes vertical speed before
                // terminating.
                _manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, 0.0f));
                Terminate();
                _preventGravityChanges = false;
            }
        }
    }

    public override bool CanExecute()
    {
        bool execute = false;

        if (_manager._controller.GetButtonDown("Attack"))
        {
            execute = base.CanExecute() && CheckDirectionCondition() && !_manager.physicsManager.isGrounded;
        }

        return execute;
    }

    protected bool CheckDirectionCondition()
    {
        // For unit-length input the dot product is the cosine of the angle. The default tolerance
        // 0.2 needs a dot of at least 0.8, roughly 37 degrees off the required direction.
        return (Vector2.Dot(_manager._controller.GetInputDirection(), _requiredDirection) >= (1.0f - _tolerance));
    }
}
