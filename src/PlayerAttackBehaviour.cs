/*
 * Drives a melee combo. InitiateInternal records the starting animation and facing.
 * ExecuteInternal buffers attack presses and, once an animation event has opened the combo window,
 * steps to the next combo animation. TerminateInternal rewinds the combo and schedules a delayed
 * finisher cancel. Animation events also raise the interrupt priority and start a timed horizontal
 * lunge whose speed comes from the event argument. Subclasses can change the input name, attack
 * condition, knockback multiplier and lunge duration through the virtual members.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/** 
  * Player behaviour for executing melee attack. This can be used for ground and air states - BUT this is only base class
  **/
public class PlayerAttackBehaviour : AttackBehaviour {

	public string[] _comboAnim;
	public float _horizontalMovementTime;
    public int _interruptablePriority = 60;

	protected string _startAnim;

	private int _comboIndex;
	private bool _canCombo;

	private float _lastButtonPressedTime;
	
    protected int _initialPriority;

    #region Horizontal Movement Variables

    private float _horizontalMovementTimer;
    protected float _attackHorizontalSpeed;
    public int _comboLoopIndex = -1;

    #endregion Horizontal Movement Variables

	protected override void Awake()
    {
        // Captured as the value restored on termination and on each combo step after CanInterrupt
        // has changed it.
        _initialPriority = _priority;
		base.Awake();
		
	}

	protected override void InitiateInternal()
    {
		base.InitiateInternal();
		_startAnim = _animationName;
		
		_direction = _manager._controller.GetInputDirection();

		if (Mathf.Abs(_direction.x) > 0)
			_lastActiveDirection = _direction;
		else
			_direction = _lastActiveDirection;
		
        _lastButtonPressedTime = 0.0f;
        // Starting the timer past modifiedHorizontalMovementTime keeps both the lunge and the zero
        // deceleration off until StartMovement or a combo step resets it to 0.
        _horizontalMovementTimer = modifiedHorizontalMovementTime + 1.0f;
	}
	
	protected override void TerminateInternal()
    {
		base.TerminateInternal();

        // The finisher-cancel event fires one second after termination, and nothing here stops the
        // coroutine if a new attack begins in that second.
        StartCoroutine(DelayedCancelFinisher());

		_comboIndex = 0;
		_canCombo = false;
		
		// Restores the clip saved in InitiateInternal, so the next attack begins from it rather
		// than from the last combo clip.
		_animationName = _startAnim;
        _priority = _initialPriority;
	}

    private IEnumerator DelayedCancelFinisher()
    {
        yield return new WaitForSeconds(1f);
        _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_CANNOT_DO_FINISHER_ATTACK);

        yield break;
    }


    /**
     * Template Method. Derived 
     */ 
    protected virtual bool CheckAttackCondition()
    {
        return _manager._controller.GetButtonDown(GetAttackInput());
    }

    protected virtual float ApplyKnockBackModifier()
    {
        return 1f;
    }

	protected override void ExecuteInternal()
    {
        base.ExecuteInternal();

		// if we get input, refresh timer
        if (CheckAttackCondition())
            _lastButtonPressedTime = Time.realtimeSinceStartup;

        // there is a combo, we're not too late to use it and we still can combo (there are still animations available)
        if (_canCombo && Time.realtimeSinceStartup - _lastButtonPressedTime < 0.2f && _comboIndex < _comboAnim.Length)
        {
            // get direction and save it (allows new direction per every trigger)
            _direction = _manager._controller.GetInputDirection();

            if (Mathf.Abs(_direction.x) > 0)
                _lastActiveDirection = _direction;
			else
            	_direction = _lastActiveDirection;
			
			// Reassigning the same clip name would not change anything, so a repeated combo clip
			// sets _restartAnim instead.
			if( _animationName != _comboAnim[_comboIndex] )
				_animationName = _comboAnim[_comboIndex];
			else
				_restartAnim = true;
            _comboIndex++;
			
			// With _comboLoopIndex 1 and three combo clips, steps play clips 0, 1, 2, 1, 2, and so
			// on. With -1, the index reaches the array length and the combo condition blocks
			// further steps.
			if (_comboLoopIndex >= 0 && _comboIndex >= _comboAnim.Length)
				_comboIndex = _comboLoopIndex;

			_canCombo = false;
			// Clearing the press time means one press advances at most one step, so the next step
			// needs a fresh press within 0.2 seconds.
			_lastButtonPressedTime = 0;
            _priority = _initialPriority;

            // Restarts the lunge window, so the new step moves at the last _attackHorizontalSpeed
            // set by StartMovement.
            _horizontalMovementTimer = 0;
        }

        // update transform
        if (_attackHorizontalSpeed != 0 && _horizontalMovementTimer <= modifiedHorizontalMovementTime)
        {
            // Only the sign of the stored facing is used, so the lunge speed does not depend on
            // stick magnitude, and vertical speed is kept.
            _manager.physicsManager.ChangeVelocityInternal(new Vector2(Mathf.Sign(_lastActiveDirection.x) * _attackHorizontalSpeed, _rbProxy.velocity.y));
            _horizontalMovementTimer += Time.deltaTime;
        }
    }

    protected override float GetDeccelerationSpeed()
    {
        // Returns 0 during the lunge window, so base deceleration does not reduce the forced
        // horizontal speed.
        return _horizontalMovementTimer <= modifiedHorizontalMovementTime ? 0 : base.GetDeccelerationSpeed();
    }

    /**
     * Basic check for base class is that we can attack, i.e. player IS pressing the attack button
     **/ 
	public override bool CanExecute()
    {
        // The attack condition is evaluated first, so the base checks run only on a press.
        return CheckAttackCondition() && base.CanExecute();
	}

    protected virtual float modifiedHorizontalMovementTime
    {
        get { return _horizontalMovementTime; }
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        if (eventName == "CanCombo") 
        {
            _canCombo = true;
        }
        else if (eventName == "StopCombo")
        {
            _canCombo = false;
        }
        else if (eventName == "CanInterrupt")
        {
            _priority = _interruptablePriority;
        }
        else if (eventName == "StartMovement")
        {
            _horizontalMovementTimer = 0;
            // The argument is parsed with the invariant culture, so "12.5" reads as 12.5 under any
            // locale, giving a lunge speed of 12.5 with a modifier of 1. A malformed argument
            // throws.
            _attackHorizontalSpeed = float.Parse(eventArg, CultureInfo.InvariantCulture) * ApplyKnockBackModifier();

            _manager.physicsManager.ChangeVelocityInternal(new Vector2(Mathf.Sign(_lastActiveDirection.x) * _attackHorizontalSpeed, _rbProxy.velocity.y));
        }
    }

    protected virtual string GetAttackInput()
    {
        return "Attack";
    }

	/// <summary>
	/// A rule "a&gt;b" replaces every combo entry equal to "a" with "b". A rule without '&gt;'
	/// changes nothing, and any text after a second '&gt;' is ignored.
	/// </summary>
	public void SwapAnimation(string swapRule)
	{
		//don't directly interact with animation clip assets because it gets adding the AnimationLink component
		string[] ruleElements = swapRule.Split( new char[] { '>' } );

		if( ruleElements.Length > 1 )
		{
			for (int i = 0; i < _comboAnim.Length; i++) 
			{
				if (_comboAnim [i] == ruleElements [0])
					_comboAnim [i] = ruleElements [1];
			}
		}
	}
}
