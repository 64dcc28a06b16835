/*
 * A jump off a wall that can chain into further wall jumps. SetInitialSpeed pushes away from
 * whichever wall is touched, and InitiateInternal marks the start wall and refreshes the air
 * attack. ExecuteInternal ends the jump on landing, or on reaching another wall without a fresh
 * Jump press.
 */
using UnityEngine;

public class PlayerWallJumpBehaviour : PlayerJumpBehaviour
{
	bool _isTouchingInitialWall;

	protected override void SetInitialSpeed()
	{
		if (_manager.physicsManager.isTouchingLeftWall)
		{
			_manager.physicsManager.ApplyInternalImpulse(new Vector2(_sidewaySpeed, _jumpSpeed), false);
		}
		else
		{
			_manager.physicsManager.ApplyInternalImpulse(new Vector2(-_sidewaySpeed, _jumpSpeed), false);
		}
	}

	protected override void InitiateInternal()
	{
		base.InitiateInternal();
		_isTouchingInitialWall = true;

		_manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_AIR_ATTACK);
	}

	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();

		_direction = new Vector2(_rbProxy.velocity.x, 0f);

		// Landing only ends the jump after the start wall has been left.
		if (_manager.physicsManager.isGrounded && !_isTouchingInitialWall)
		{
			Terminate();
		}
		else if (_manager.physicsManager.isTouchingWall)
		{
			// Reaching a wall again with Jump pressed re-runs InitiateInternal in place and
			// restarts the animation, chaining the jump.
			if (_isTouchingInitialWall == false && _isExecuting == true)
			{
				if(CanExecute() == false)
				{
					Terminate();
				}
				else
				{
					_restartAnim = true;
					InitiateInternal();
				}
			}
		}
		else
		{
			_isTouchingInitialWall = false;
		}
	}

	public override bool CanExecute()
	{
		return _manager._controller.GetButtonDown("Jump") && !_manager.physicsManager.isGrounded && _manager.physicsManager.isTouchingWall;
	}
}
