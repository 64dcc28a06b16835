/*
 * Moves along _direction by easing a stored velocity toward speed times modifier and handing the
 * result to the physics manager on each execute step. It terminates itself once the direction
 * becomes zero.
 */
using UnityEngine;

public class MoveBehaviour : IdleBehaviour
{
	private Vector2 _usedVelocity;
	public float _speed = 5;

	public float _acceleration = -1;

	private float _speedModifier = 1.0f;

	public float speedModifier { get { return _speedModifier; } set { _speedModifier = value; } }

	public float speed { get { return _speed; } set { _speed = value; } }

	public void setAccelarationModifier(float accelerationModifier)
	{
		_acceleration *= accelerationModifier;
	}

	protected override void ExecuteInternal()
	{
		if (_direction.sqrMagnitude > 0)
		{
			_lastActiveDirection = _direction;

			Vector2 targetVelocity = _speed * _speedModifier * _lastActiveDirection;

			Vector2 dir = targetVelocity - _usedVelocity;
			// With positive _acceleration the velocity moves at most GetAcceleration()*deltaTime
			// toward the target, e.g. 10*0.02 = 0.2 per step; a zero or negative value (default
			// -1) snaps straight to the target.
			_usedVelocity += dir.normalized * (_acceleration > 0 ? Mathf.Min(dir.magnitude, GetAcceleration() * Time.deltaTime) : dir.magnitude);

			Vector2 usedVelocity = _usedVelocity;

			if (!_manager.physicsManager._isFlying)
			{
				// When not flying, the vertical part can only keep or lower the body's current
				// vertical velocity, so this movement adds no upward speed.
				usedVelocity.y = Mathf.Min(_rbProxy.velocity.y, _usedVelocity.y);
			}

			_manager.physicsManager.ChangeVelocityInternal(usedVelocity);
		}
		else
		{
			Terminate();
		}
	}

	protected virtual float GetAcceleration()
	{
		return _acceleration;
	}

	protected override void InitiateInternal()
	{
		// Easing starts from the body's current velocity, and the modifier resets to 1 so a
		// SpeedModifier event from an earlier run doesn't carry over.
		_usedVelocity = _rbProxy.velocity;
		_speedModifier = 1;
		base.InitiateInternal();
	}

	public override bool CanExecute()
	{
		return _direction.magnitude > 0;
	}
	protected override void EventTriggered(string eventName,string eventArg)
	{
		if (eventName == "SpeedModifier")
		{
			// Invariant culture makes "0.5" parse the same on any locale.
			_speedModifier = float.Parse(eventArg, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

}
