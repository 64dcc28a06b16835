/*
 * Runs up a wall from the ground while the stick pushes into it, spending energy per second.
 * InitiateInternal locks the run direction from the input sign. ExecuteInternal presses the body
 * into the wall, eases vertical speed toward GetActiveClimbSpeed and drains energy. It terminates
 * when the input drifts, the energy runs out or the wall is lost.
 */
using UnityEngine;

public class PlayerWallRunBehaviour : BaseBehaviour
{
	public float _energyCostPerSecond;
	public float _runTimeRequired;
	public float _climbSpeed;
	public float _climbAdjustSpeed;

	public float _stopTreshold = 0.7f;

	float _runDirection;

	public float climbSpeed
	{
		get
		{
			return _climbSpeed;
		}

		set
		{
			_climbSpeed = value;
		}
	}

	protected override void InitiateInternal()
	{
		base.InitiateInternal();

		_runDirection = Mathf.Sign(_manager._controller.GetInputDirection().x);
	}

	protected override void ExecuteInternal()
	{
		_direction = _manager.physicsManager.isTouchingRightWall ? new Vector2(1f, 0f) : new Vector2(-1f, 0f);
		_lastActiveDirection = _direction;

		float climbDif = GetActiveClimbSpeed() - _rbProxy.velocity.y;
		// Vertical speed moves toward the climb speed by at most _climbAdjustSpeed per second:
		// target 10, current 0, adjust 50 and a 0.02 s step give a change of 1.
		float verticalVelocity = _rbProxy.velocity.y + Mathf.Min(_climbAdjustSpeed * Time.deltaTime, Mathf.Abs(climbDif)) * Mathf.Sign(climbDif);
		_manager.physicsManager.ChangeVelocityInternal(new Vector2(5f * _direction.x, verticalVelocity));

		_manager._controller.energy -= Time.deltaTime * _energyCostPerSecond;

		bool isTouchingWallLastDir = (_manager.physicsManager.isTouchingLeftWall && _runDirection < 0) || (_manager.physicsManager.isTouchingRightWall && _runDirection > 0);

		// The input must stay within the threshold of the run direction: with 0.7, a stick at
		// (0.6, 0.8) gives 0.6 and stops the run, zeroing vertical speed. Energy only ends the run
		// when there is a per-second cost.
		if (Vector2.Dot(_manager._controller.GetInputDirection(), new Vector2(_runDirection, 0)) < _stopTreshold || _energyCostPerSecond > 0f && _manager._controller.energy <= 0)
		{
			_manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, 0f));
			Terminate();
		}
		else if (!isTouchingWallLastDir)
		{
			// Losing the wall zeroes horizontal speed and keeps the vertical speed.
			_manager.physicsManager.ChangeVelocityInternal(new Vector2(0f, _rbProxy.velocity.y));
			Terminate();
		}
	}

	protected virtual float GetActiveClimbSpeed()
	{
		return _climbSpeed;
	}

	protected override void TerminateInternal()
	{
		base.TerminateInternal();
	}

	public override bool CanExecute()
	{
		// Requires energy for at least one fixed step, a grounded start and a push into a touched
		// wall.
		return _manager._controller.energy >= _energyCostPerSecond * Time.fixedDeltaTime && _manager.physicsManager.isGrounded && CanWallRun();
	}

	protected virtual bool CanWallRun()
	{
		return (!_manager.physicsManager.isCloseToCeiling && _manager.physicsManager.isTouchingLeftWall && _manager._controller.GetInputDirection().x < 0) || 
			(_manager.physicsManager.isTouchingRightWall && _manager._controller.GetInputDirection().x > 0);
	}
}
