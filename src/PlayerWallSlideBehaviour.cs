/*
 * Slides down a wall at a capped speed while airborne and pressed against it. CanExecute needs the
 * stick pushed into a touched wall and no upward speed. ExecuteInternal eases vertical speed
 * toward -_slideSpeed, and a stickiness timer lets the stick leave the wall briefly before the
 * slide ends.
 */
using UnityEngine;

public class PlayerWallSlideBehaviour : BaseBehaviour
{
	public float _slideSpeed = 2f;
	public float _slideAdjustSpeed = 20f;
	public float _wallStickiness = 0.2f;

	float _startChangingDirection;

	protected override void InitiateInternal()
	{
		base.InitiateInternal();
		_manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_AIR_ATTACK);
		_startChangingDirection = Time.timeSinceLevelLoad;
	}

	protected override void ExecuteInternal()
	{
		_direction = _manager.physicsManager.isTouchingRightWall ? new Vector2(1f, 0f) : new Vector2(-1f, 0f);
		_lastActiveDirection = _direction;

		float verticalVelocityDif = -_slideSpeed - _rbProxy.velocity.y;
		// Changes vertical speed by at most _slideAdjustSpeed per second toward -_slideSpeed:
		// starting at 0 with the defaults and a 0.02 s step, it becomes -0.4.
		float verticalVelocity = _rbProxy.velocity.y + Mathf.Min(_slideAdjustSpeed * Time.deltaTime, Mathf.Abs(verticalVelocityDif)) * Mathf.Sign(verticalVelocityDif);
		_manager.physicsManager.ChangeVelocityInternal(new Vector2(5f * _direction.x, verticalVelocity));

		// Pushing into the wall refreshes the timestamp; after _wallStickiness (0.2 s by default)
		// without that push, the slide ends.
		if((_manager.physicsManager.isTouchingLeftWall && _manager._controller.GetInputDirection().x < 0) || (_manager.physicsManager.isTouchingRightWall && _manager._controller.GetInputDirection().x > 0))
		{
			_startChangingDirection = Time.timeSinceLevelLoad;
		}

		if (_manager.physicsManager.isGrounded || !_manager.physicsManager.isTouchingWall || Time.timeSinceLevelLoad - _startChangingDirection > _wallStickiness)
		{
			Terminate();
		}
	}

	bool CanWallSlide()
	{
		return (!_manager.physicsManager.isGrounded && 
			((_manager.physicsManager.isTouchingLeftWall && _manager._controller.GetInputDirection().x < 0) || (_manager.physicsManager.isTouchingRightWall && _manager._controller.GetInputDirection().x > 0)));
	}

	public override bool CanExecute()
	{
		return CanWallSlide() && _rbProxy.velocity.y <= 0f;
	}
}
