/*
 * A charged smash attack with a charge phase, a release phase and its own input gating. Update and
 * CanExecute together detect a stick flick from neutral followed by Attack, or a press of a
 * dedicated SmashAttack button. During the charge, ExecuteInternal can steer the facing. The
 * CanReleaseCharge animation event arms the release, which fires once both attack buttons are let
 * go, applying an impulse and spending energy. The release phase then fades horizontal speed to
 * zero over _releaseDuration and ends the behaviour, with StrongerCharge choosing the stronger
 * release animation.
 */
using UnityEngine;
using Rewired;

public class PlayerSlamAttackBehaviour : AttackBehaviour
{
	public string _releaseAnim;
	public string _strongerReleaseAnim;
	public Vector2 _requiredDirection;
	public Vector2 _releaseVelocity = Vector2.right;
	public float _releaseDuration = 0.8f;
	public float _energyCost = 30f;
	public bool _allowDirectionChange;
	public BalanceDataBundle _smashDelay;
	public BalanceDataBundle _zeroInputTime;
	public BalanceDataBundle _noAttackTime;

	protected bool _canRelease;
	protected string _startAnim;
	protected float _chargeReleased;
	protected float _directionalPressStartTime;
	protected float _releaseTimer;
	protected float _verticalDecceleration;
	protected float _zeroInputTimer;
	protected bool _strongerCharge;

	protected override void Awake()
	{
		base.Awake();
		// Keeps the serialized animation as the charge animation, because _animationName is later
		// overwritten by the release animations.
		_startAnim = _animationName;
	}

	protected override void InitiateInternal()
	{
		base.InitiateInternal();
		_direction = _manager._controller.GetInputDirection();
		// With no horizontal input the attack keeps the previous facing x.
		if(_direction.x == 0f)
		{
			_direction.x = _lastActiveDirection.x;
		}

		_lastActiveDirection = _direction;

		_animationName = _startAnim;
		_canRelease = false;
		_chargeReleased = 0f;
		_releaseTimer = 0f;
		_strongerCharge = false;
	}

	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();

		if (_manager._controller.GetInputDirection() == Vector2.zero)
		{
			_chargeReleased += Time.deltaTime;
		}
		else
		{
			_chargeReleased = 0;
		}

		// Release needs the CanReleaseCharge event first; holding either attack button keeps
		// charging.
		if (_canRelease && !_manager._controller.GetJoystickButton("Attack") && !_manager._controller.GetButton("SmashAttack"))
		{
			_animationName = !_strongerCharge ? _releaseAnim : _strongerReleaseAnim;
			_canRelease = false;
			_chargeReleased = 0f;
			_releaseTimer = 0f;
			Vector2 releaseVelocity = new Vector2(_releaseVelocity.x * Mathf.Sign(_direction.x), _releaseVelocity.y);
			_manager.physicsManager.ApplyInternalImpulse(releaseVelocity, false);

			// With the 34 per second gravity PhysicsManager adds while airborne, this brings vertical
			// speed to 0 by the end; for example, y = 20 over 0.8 s gives (20 - 27.2) / 0.8 = -9.
			_verticalDecceleration = _releaseDuration > 0f ? (releaseVelocity.y - GameConst.WORLD_GRAVITY * _releaseDuration) / _releaseDuration : 0f;

			_manager._controller.energy -= _energyCost;

			TriggerBehaviourEvent(BehaviourEventType.PLAYER_SLAM_RELEASE);
		}
		else if(_allowDirectionChange && _animationName != _releaseAnim && _animationName != _strongerReleaseAnim)
		{
			_direction = _manager._controller.GetInputDirection();

			if (_direction.x == 0f)
			{
				_direction.x = _lastActiveDirection.x;
			}

			_lastActiveDirection = _direction;
		}
		else if ((!_strongerCharge && _animationName == _releaseAnim || _strongerCharge && _animationName == _strongerReleaseAnim))
		{
			float velocityMult = 1f;
			// Horizontal speed lerps from full release speed to zero: with x 20, duration 0.8 and
			// timer 0.4 it is 10. A zero duration goes straight to 0.
			float releaseVelocity = Mathf.Lerp(_releaseVelocity.x * Mathf.Sign(_direction.x), 0f, _releaseDuration > 0? _releaseTimer / _releaseDuration : 1f);
			float verticalVelocity = _rbProxy.velocity.y - _verticalDecceleration * Time.deltaTime;
			// Against a ceiling during an upward release, vertical speed is cut and the timer runs
			// twice as fast, ending the release sooner.
			if(_releaseVelocity.y > 0f && _manager.physicsManager.isCloseToCeiling)
			{
				verticalVelocity = 0f;
				velocityMult = 2f;
			}
			_manager.physicsManager.ApplyInternalImpulse(new Vector2(releaseVelocity, verticalVelocity), false);
			_releaseTimer += Time.deltaTime * velocityMult;
		}

		if (_releaseTimer >= _releaseDuration && _releaseDuration > 0f)
		{
			// Clamps vertical speed to at most 0 before terminating, so no upward speed carries
			// over.
			_manager.physicsManager.ApplyInternalImpulse(new Vector2(_rbProxy.velocity.x, Mathf.Min(_rbProxy.velocity.y, 0f)), false);
			Terminate();
		}
	}

	protected override float GetDeccelerationSpeed()
	{
		// Only the normal release animation skips deceleration; the stronger one uses the base
		// value.
		if(_animationName == _releaseAnim)
		{
			return 0;
		}

		return base.GetDeccelerationSpeed();
	}

	protected override bool AllowUpwardMomentum()
	{
		return _releaseVelocity.y > 0f;
	}

	void Update()
	{
		// The timer grows while the stick is neutral and no Attack is newly pressed. Once it
		// exceeds _zeroInputTime, the start time is stamped every frame, so it ends up holding the
		// last neutral moment.
		if (_manager._controller.GetInputDirection() == Vector2.zero && !_manager._controller.GetJoystickButtonDown("Attack") && !IsSmashAttackRebinded())
		{
			_zeroInputTimer += Time.deltaTime;
			if(_zeroInputTimer > _zeroInputTime)
			{
				_directionalPressStartTime = Time.realtimeSinceStartup; 
			}
		}
		else if(_manager._controller.GetJoystickButtonDown("Attack") && !IsSmashAttackRebinded())
		{
			// An Attack press sets the timer _noAttackTime short of the threshold, so re-arming
			// the flick needs a further _noAttackTime of neutral stick.
			_zeroInputTimer = _zeroInputTime - _noAttackTime;
		}
		else
		{
			_zeroInputTimer = 0;
		}
	}

	public override bool CanExecute()
	{
		// Flick path: Attack is pressed less than _smashDelay after the stick left a long neutral,
		// and only when SmashAttack is not bound on the active joystick. The SmashAttack button
		// bypasses that timing. Both paths also need ground, a matching direction and enough
		// energy.
		return (Time.realtimeSinceStartup - _directionalPressStartTime < _smashDelay && _manager._controller.GetJoystickButtonDown("Attack") && !IsSmashAttackRebinded() || _manager._controller.GetButtonDown("SmashAttack")) && base.CanExecute() && CheckGroundedSmashCondition() && CheckDirectionCondition() && _manager._controller.HasEnoughEnergy(_energyCost);
	}

	protected virtual bool CheckGroundedSmashCondition()
	{
		return _manager.physicsManager.isGrounded;
	}

	protected bool CheckDirectionCondition()
	{
		Vector2 inputDir = _manager._controller.GetInputDirection();
		// A SmashAttack press with a neutral stick falls back to the manager's last active
		// direction.
		if (inputDir == Vector2.zero && _manager._controller.GetButtonDown("SmashAttack"))
		{
			inputDir = _manager.lastActiveDirection;
		}

		// Mirroring x makes left and right equal: with _requiredDirection (1, 0), input (-1, 0)
		// gives 1 and passes, while (0.6, 0.8) gives 0.6 and fails.
		inputDir.x = Mathf.Abs(inputDir.x);
		return Vector2.Dot(inputDir, _requiredDirection) >= 0.8f;
	}

	protected bool IsSmashAttackRebinded()
	{
		Player player = ReInput.players.GetPlayer(0);
		ControllerMap controllerMap = null;
		// Checks the first map in category 0 of the most recently used joystick; no joystick or no
		// map counts as not rebound.
		Joystick activeJoystick = ReInput.controllers.GetLastActiveController(ControllerType.Joystick) as Joystick;
		if (activeJoystick != null)
		{
			controllerMap = player.controllers.maps.GetFirstMapInCategory(ControllerType.Joystick, activeJoystick.id, 0);
		}

		if(controllerMap != null)
		{
			return controllerMap.ContainsAction("SmashAttack");
		}

		return false;
	}

	protected override void EventTriggered(string eventName, string eventArg)
	{
		if (eventName == "CanReleaseCharge")
		{
			_canRelease = true;
		}
		else if(eventName == "StrongerCharge")
		{
			_strongerCharge = true;
		}
	}
}
