using UnityEngine;
using System;

/// <summary>
/// Player air finisher attack behaviour.
/// </summary>
public class PlayerAirFinisherAttackBehaviour : PlayerFinisherAttackBehaviour
{
	public float _yVelocityBoost;
	public float _xDecelerationSpeed = 70f;
	public string _horizontalAirFinisher;
	public string _upAirFinisher;
	public string _downAirFinisher;

    public float _sidewaySpeed = 5.0f;
    public float _sidewayAdjustSpeed = 5.0f;

    private bool _ignoreGravity = false;
    private float _gravityModifier = 0f;

	protected override void InitiateInternal()
	{
		_direction = _manager._controller.GetInputDirection();

		// If there is no given direction, use last look at direction
		if (_direction.sqrMagnitude == 0)
			_direction = _lastActiveDirection;

		if (Mathf.Abs (_direction.x) >= Mathf.Abs (_direction.y))
			_animationName = _horizontalAirFinisher;
		else if (_direction.y > 0)
			_animationName = _upAirFinisher;
		else
			_animationName = _downAirFinisher;

		// if the new direction is not just it is not just about the y
		// save it as last known      
		if (Mathf.Abs(_direction.x) > 0 )
			_lastActiveDirection = _direction;
		else
            _direction = _lastActiveDirection;
	}

    protected override void TerminateInternal()
    {
        base.TerminateInternal();

        _ignoreGravity = false;
        _gravityModifier = 0f;
    }

	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();

        if (!_manager.physicsManager.isGrounded)
        {
            // calculate new horizontal velocity based on top speed (always do >_<)
            float xForcedVelocity = _sidewaySpeed * (_manager._controller.GetInputDirection().x != 0 ? Mathf.Sign(_manager._controller.GetInputDirection().x) : 0);

            // calculate delta velocity between current horizontal and desired horizontal
            float xDeltaVelocity = xForcedVelocity - _rbProxy.velocity.x;

            // if the input is forcing the same direction as current, but slower, keep the current velocity
            if (xForcedVelocity != 0 && Mathf.Sign(xForcedVelocity) == Mathf.Sign(_rbProxy.velocity.x) && Mathf.Abs(xForcedVelocity) < Mathf.Abs(_rbProxy.velocity.x))
                xDeltaVelocity = 0;

            // final horizontal speed is current speed plus adjust speed applied (clamped to 0 base of delta)
            float xVelocity = _rbProxy.velocity.x + Mathf.Min(_sidewayAdjustSpeed * Time.deltaTime, Mathf.Abs(xDeltaVelocity)) * Mathf.Sign(xDeltaVelocity);
            float yVelocity = 0f;

            // apparently Terminate() doesn't work in the next couple of frames. Therefore add this
            if (_ignoreGravity)
                yVelocity = _rbProxy.velocity.y + (_manager.physicsManager.isGrounded ? 0f : (GameConst.WORLD_GRAVITY - _gravityModifier) * Time.deltaTime);
            else
                yVelocity = _rbProxy.velocity.y;

            _manager.physicsManager.ChangeVelocityInternal(new Vector2(xVelocity, yVelocity));
        }
        // if the horizontal animation reached an end, stil beyond this point. Normal gravity will affect it now
        else if (_animationName == _horizontalAirFinisher)
        {
            Terminate();
        }
	}

	public override bool CanExecute()
	{
		return base.CanExecute() && !_manager.physicsManager.isGrounded;
	}

	protected override float GetDeccelerationSpeed()
	{
		return _xDecelerationSpeed;
	}

	protected override void EventTriggered(string eventName, string eventArg)
	{
		switch (eventName)
		{
            case "CanInterrupt": 
                _priority = _interruptablePriority; 
                break;

            case "IgnoreGravity":
			    _manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, 0));
			    _ignoreGravity = true;
			    break;
            case "NormalGravity":
			    _ignoreGravity = false;
                break;

            case "SpecialGravity":
                _manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, _yVelocityBoost));
			    _ignoreGravity = true;
                // The event argument must be an integer string; anything else makes Int32.Parse
                // throw.
                _gravityModifier = Int32.Parse(eventArg);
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
        }
	}
}
