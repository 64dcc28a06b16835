/*
 * A grounded roll, or an airborne one when _cancelGravity is set, that spends energy up front and
 * pushes the body along the last facing direction. InitiateInternal records the entry speed and a
 * boosted roll speed, and ExecuteInternal applies that speed on each call. Animation events drive
 * the rest: Slow_Down starts easing the speed back to the entry speed, StartDodge and StopDodge
 * toggle immunity to DODGEABLE damage, and the dodge-attack events are forwarded to the manager.
 * TerminateInternal removes the immunity if StopDodge never arrived.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerRollBehaviour : BaseBehaviour
{
	public float _rollSpeedBonus = 5f;
	public float _minRollSpeed = 15f;
	public float _maxRollSpeed = 40f;
	public float _energyCost = 20f;
	public bool _cancelGravity;

	float _initialSpeed;
	float _speed;
	bool _slowDown;
	float _slowdownSpeedAccel;

	bool _isDodging;
	protected Pawn _pawn;

	protected override void Awake()
	{
		base.Awake();

		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
	}

	protected override void ExecuteInternal()
	{
		// The vertical part keeps any falling speed but drops upward speed, or is 0 with
		// _cancelGravity; Mathf.Sign returns 1 for 0, so a zero facing rolls right.
		_manager.physicsManager.ApplyInternalImpulse(new Vector2(_speed * Mathf.Sign(_lastActiveDirection.x), _cancelGravity ? 0f : Mathf.Min(0f, _rbProxy.velocity.y)), false);

		if(_slowDown)
		{
			if (_manager.physicsManager.isGrounded)
			{
				// Speed never falls below _initialSpeed; in the air the rate is divided by 1.3, so
				// slowing takes 30% longer.
				_speed = Mathf.Max(_initialSpeed, _speed - _slowdownSpeedAccel * Time.deltaTime);
			}
			else
			{
				_speed = Mathf.Max(_initialSpeed, _speed - _slowdownSpeedAccel * Time.deltaTime / 1.3f);
			}
		}
	}

	protected override void InitiateInternal()
	{
		_manager._controller.energy -= _energyCost;

		_direction = _manager._controller.GetInputDirection();
		if (Mathf.Abs(_direction.x) > 0f)
		{
			_lastActiveDirection = _direction;
		}
		else
		{
			_direction = _lastActiveDirection;
		}
		_slowDown = false;
		_initialSpeed = Mathf.Min(Mathf.Abs(_rbProxy.velocity.x), _maxRollSpeed);
		// Example: moving right at 8 with a bonus of 5 gives |8 + 5| = 13, clamped up to the 15
		// minimum, while the entry speed stays 8, the value Slow_Down eases back to.
		_speed = Mathf.Clamp(Mathf.Abs(_rbProxy.velocity.x + _rollSpeedBonus * Mathf.Sign(_lastActiveDirection.x)), _minRollSpeed, _maxRollSpeed);
	}

	protected override void TerminateInternal()
	{
		if(_isDodging)
		{
			_isDodging = false;
			_pawn._damageImmunities.Remove(DamageType.DODGEABLE);
		}

		base.TerminateInternal();
	}

	public override bool CanExecute()
	{
		return _manager._controller.GetButtonDown("Dodge") && (_manager.physicsManager.isGrounded || _cancelGravity) && _manager._controller.HasEnoughEnergy(_energyCost);
	}

	protected override void EventTriggered(string eventName, string eventArg)
	{
		if(eventName == "Slow_Down")
		{
			tk2dSpriteAnimationClip clip = _animator.GetClipByName(_animationName + "_E");
			// The rate makes the speed reach _initialSpeed when the clip ends: speed 15, entry 8,
			// 12 frames, current frame 4 and 16 fps give 7 / 0.5 = 14 per second when grounded.
			_slowdownSpeedAccel = (_speed - _initialSpeed) / ((clip.frames.Length - _animator.CurrentFrame) / clip.fps);

			_slowDown = true;
		}

		// The _isDodging guard makes the immunity get added once and removed once even if events
		// repeat.
		if(eventName == "StartDodge" && !_isDodging)
		{
			_isDodging = true;
			_pawn._damageImmunities.Add(DamageType.DODGEABLE);
		}

		if (eventName == "StopDodge" && _isDodging)
		{
			_isDodging = false;
			_pawn._damageImmunities.Remove(DamageType.DODGEABLE);
		}

		if(eventName == "CanQueueDodgeAttack")
		{
			_manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_CAN_QUEUE_DODGE_ATTACK);
		}

		if(eventName == "CanDodgeAttack")
		{
			_manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_CAN_DODGE_ATTACK);
		}
	}
}
