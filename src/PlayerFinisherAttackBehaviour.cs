/*
 * Directional finisher triggered by the TriggerFinisher button when the controller allows it. It
 * picks a horizontal, up or down animation from input. Animation events then make it interruptible
 * by changing priority, start the finisher on the controller, and attach or detach effects.
 */
using UnityEngine;

public class PlayerFinisherAttackBehaviour : AttackBehaviour
{
    public string _horizontalGroundFinisher;
    public string _upGroundFinisher;
    public string _downGroundFinisher;
    public int _interruptablePriority = 60;

    private int _initialPriority;

    protected override void OnEnable()
    {
        base.OnEnable();
        // The priority captured on enable is restored on terminate, undoing the CanInterrupt
        // raise.
        _initialPriority = _priority;
    }

    protected override void OnDisable()
   {
       base.OnDisable();
   }

    protected override void InitiateInternal()
    {
        _direction = _manager._controller.GetInputDirection();

        // With no input, the last facing chooses the animation.
        if (_direction.sqrMagnitude == 0.0f)
        {
            _direction = _lastActiveDirection;
        }

        // Ties go to horizontal, so a diagonal (0.7, 0.7) plays the horizontal finisher.
        if (Mathf.Abs(_direction.x) >= Mathf.Abs(_direction.y))
        {
            _animationName = _horizontalGroundFinisher;
        }
        else if (_direction.y > 0)
        {
            _animationName = _upGroundFinisher;
        }
        else
        {
            _animationName = _downGroundFinisher;
        }

        // Pure vertical input keeps the previous facing in _direction, so an up or down finisher
        // still faces the last horizontal side.
        if (Mathf.Abs(_direction.x) > 0.0f)
        {
            _lastActiveDirection = _direction;
        }
        else
        {
            _direction = _lastActiveDirection;
        }

        base.InitiateInternal();
    }

    protected override void TerminateInternal()
    {
        base.TerminateInternal();
        _priority = _initialPriority;

        // Effects are detached on every termination, whether or not a DetachFX event fired.
        _manager._controller.DetachFxFromPlayer();
    }

    protected override void ExecuteInternal()
   {
       base.ExecuteInternal();
   }

    public override bool CanExecute()
    {
        return base.CanExecute() && CheckAttackCondition() && _manager._controller.CanTriggerFinisher();
    }

    protected override bool AllowUpwardMomentum()
    {
        return true;
    }

    private bool CheckAttackCondition()
    {
        return _manager._controller.GetButtonDown("TriggerFinisher");
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        switch (eventName)
        {
            case "CanInterrupt":
                _priority = _interruptablePriority;
                break;
            case "FinisherStarted":
                _manager._controller.TriggerFinisher();
                break;
            case "AttachFX":
                _manager._controller.AttachFxToPlayer();
                break;
            case "DetachFX":
                _manager._controller.DetachFxFromPlayer();
                break;
            default:
                break;
        }
    }
}
