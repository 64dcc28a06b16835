/*
 * An airborne dodge that runs for _duration seconds with the physics manager in flying mode.
 * InitiateInternal spends energy and resets the timer, and ExecuteInternal counts the timer and
 * calls Terminate once it passes _duration. The StartDodge and StopDodge animation events toggle
 * DODGEABLE immunity and, with it, holding vertical velocity at zero. TerminateInternal drops the
 * immunity, leaves flying mode and sets velocity to zero, so the character stops dead.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerShittyDodgeBehaviour : PlayerAirBehaviour
{
	public float _dashDistance;
	public float _duration = 0.5f;
	public float _energyCost = 1f;
	public bool _needDirection;

	float _timer;
	bool _isDodging;
	protected Pawn _pawn;
	bool _stopFalling;

	protected override void Awake()
	{
		base.Awake();

		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
	}

	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();
		// This runs after the base air update, so the zeroed vertical speed is the value that
		// stays.
		if (_stopFalling)
		{
			_manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, 0f));
		}
		if (_timer < _duration)
		{
			_timer += Time.deltaTime;
		}
		else
		{
			Terminate();
		}
	}

	protected override void InitiateInternal()
	{
		_direction = _manager._controller.GetInputDirection();
		// Facing only updates for input with a horizontal part; otherwise the previous facing
		// stays.
		if (Mathf.Abs(_direction.x) > 0f)
		{
			_lastActiveDirection = _direction;
		}
		_manager.physicsManager._isFlying = true;
		_timer = 0f;

		_manager._controller.energy -= _energyCost;
	}

	protected override void TerminateInternal()
	{
		if (_isDodging)
		{
			_isDodging = false;
			_pawn._damageImmunities.Remove(DamageType.DODGEABLE);
		}

		_manager.physicsManager._isFlying = false;
		_manager.physicsManager.ChangeVelocityInternal(Vector2.zero);
	}

	public override bool CanExecute()
	{
		return _manager._controller.GetButtonDown("Dodge") && _manager._controller.HasEnoughEnergy(_energyCost) && GetDirectionCondition();
	}

	private bool GetDirectionCondition()
	{
		if (!_needDirection)
		{
			return true;
		}
		else
		{
			// With _needDirection set, any stick input is enough, including purely vertical input.
			return _manager._controller.GetInputDirection() != Vector2.zero;
		}
	}

	protected override void EventTriggered(string eventName, string eventArg)
	{
		if (eventName == "StartDodge" && !_isDodging)
		{
			_isDodging = true;
			_pawn._damageImmunities.Add(DamageType.DODGEABLE);
			_stopFalling = true;
		}

		if (eventName == "StopDodge" && _isDodging)
		{
			_isDodging = false;
			_pawn._damageImmunities.Remove(DamageType.DODGEABLE);
			_stopFalling = false;
		}
	}
}
