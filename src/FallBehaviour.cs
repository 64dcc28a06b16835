/*
 * Handles a fall. It picks the animation from the override list matching the previous behaviour's
 * animation, eases horizontal speed toward _sidewaySpeed while keeping vertical velocity, and ends
 * once grounded, rising or flying. CanExecute allows only a non-rising, ungrounded, non-flying
 * body.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallBehaviour : BaseBehaviour
{
	[System.Serializable]
	public class AnimationOverride
	{
		public string fromAnimationName;
		public string overrideAnimationName;
	}

	public float _sidewaySpeed = 5f;
	public float _fallSidewayAdjustSpeed = 5f;
	public List<AnimationOverride> _animationOverrides = new List<AnimationOverride>();

	private string _defaultAnimationName;
	private float _speed;

	protected override void Awake()
	{
		// Captured before any run can replace _animationName with an override.
		_defaultAnimationName = _animationName;
		base.Awake();
	}

	protected override void ExecuteInternal ()
	{
		// Steps the magnitude of _speed toward _sidewaySpeed by _fallSidewayAdjustSpeed per second,
		// capped at _sidewaySpeed and keeping its sign; e.g. speed 1, target 5, rate 5, dt 0.1 gives 1.5.
		float speedSign = Mathf.Sign(_speed);
		// Starting from a speed of 0, the sign is positive, so the fall drifts right.
		float speedMagnitude = Mathf.Abs(_speed);
		_speed = speedSign * Mathf.Min(_sidewaySpeed, speedMagnitude + Mathf.Sign(_sidewaySpeed - speedMagnitude) * Time.deltaTime * _fallSidewayAdjustSpeed);
		_manager.physicsManager.ChangeVelocityInternal(new Vector2(_speed, _rbProxy.velocity.y));

		if (_manager.physicsManager.isGrounded || (_rbProxy.velocity.y > 0 || _manager.physicsManager._isFlying))
		{
			Terminate();
		}
	}
	
	protected override void InitiateInternal ()
	{
		AnimationOverride animationOverride = null;
		// Without a previous behaviour no override is searched, and the first matching entry wins.
		if(_manager._lastBehaviour != null)
		for (int i = 0; i < _animationOverrides.Count; i++)
		{
			if(_animationOverrides[i].fromAnimationName == _manager._lastBehaviour._animationName)
			{
				animationOverride = _animationOverrides[i];
				break;
			}
		}

		_animationName = animationOverride != null ? animationOverride.overrideAnimationName : _defaultAnimationName;
		
		_direction = _lastActiveDirection;
		// The fall starts from the current horizontal velocity, so existing momentum carries over.
		_speed = _rbProxy.velocity.x;
	}
	
	public override bool CanExecute ()
	{
		return _rbProxy.velocity.y <= 0f && !_manager.physicsManager.isGrounded && !_manager.physicsManager._isFlying;
	}
}
