/*
 * Plays a landing once grounded after a fall at least _requiredVerticalSpeed fast. On the first
 * tick with non-negative vertical velocity, it replaces the velocity. A "CanInterrupt" event
 * switches priority to _interuptablePriority, and termination restores the original priority.
 */
using UnityEngine;

public class LandBehaviour : BaseBehaviour
{
	public float _requiredVerticalSpeed;
	public int _interuptablePriority = 8;

	private int _initialPriority;
	private Vector2 _lastVelocity;
	private bool _hasReachedGround;
	
	protected override void Awake ()
	{
		_initialPriority = _priority;

		base.Awake();
	}
	
	void FixedUpdate ()
	{
		// Sampled each physics step, so ExecuteInternal compares against the velocity from just
		// before impact.
		_lastVelocity = _rbProxy.velocity;
	}

	protected override void InitiateInternal ()
	{
		_hasReachedGround = false;
		
		base.InitiateInternal();
	}

	protected override void ExecuteInternal ()
	{
		//Kill the momentum if the player stopped going down
		if (!_hasReachedGround && _rbProxy.velocity.y >= 0) {
			//Cancel all leftover force
			if (Vector2.Dot(_lastVelocity.normalized, _rbProxy.velocity) < 0.75f) {
				// The dot product uses the unit last direction and the raw current velocity; for
				// example, (1, -1) against (2, 0) gives 1.41, so horizontal speed is kept.
				_manager.physicsManager.ChangeVelocityExternal (Vector2.zero);
			} else {
				_manager.physicsManager.ChangeVelocityExternal (new Vector2(_lastVelocity.x, 0));
			}
			_hasReachedGround = true;
		}

		base.ExecuteInternal();
	}

	protected override void TerminateInternal()
	{
		_priority = _initialPriority;

		base.TerminateInternal();
	}

	protected override void EventTriggered(string eventName, string eventArg)
	{
		if (eventName == "CanInterrupt")
		{
			_priority = _interuptablePriority;
		}
	}
	
	public override bool CanExecute ()
	{
		// For example, with a requirement of 10, a vertical velocity of -12 qualifies once
		// grounded.
		return _rbProxy.velocity.y <= -_requiredVerticalSpeed && _manager.physicsManager.isGrounded;
	}
}
