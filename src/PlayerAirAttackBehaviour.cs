using UnityEngine;

/**
 * Behaviour that allows the player to execute and combo air attacks. 
 **/
public class PlayerAirAttackBehaviour : PlayerAirBehaviour
{
	/// <summary>
	/// Minimum seconds, measured on Time.time, between one activation and the next.
	/// </summary>
	public float _cooldown;
	/// <summary>
	/// Index the combo jumps back to once the last combo animation has played; a negative value
	/// stops the combo at the end of the list.
	/// </summary>
	public int _comboLoopIndex = -1;
	
	public string[] _comboAnim;
	
	[HideInInspector, SerializeField]
	private float _damage = 10.0f;
	public BalanceDataBundle _damageData;

	public float _yVelocityBoost;
	public float _additionalGravity;
	
	private float _lastActivationTime;
	
	public bool _oncePerAirTime = true;
	public int _interruptablePriority = 60;
	
	private int _initialPriority;
	
    private int _comboIndex;
	private bool _canCombo;
    private bool _ignoreGravity = false;
	
	private string _startAnim;
	
	private bool _canAttack;

	private float _lastButtonPressedTime;

	protected Pawn _pawn;
	protected bool _preventGravityChanges = false;  // UGLY HACK in order to prevent further gravity changes when a melee attack lands

	/// <summary>
	/// Copies the serialized damage into the balance bundle only while the bundle has no default of
	/// its own, so an explicit default is never overwritten.
	/// </summary>
	private void OnValidate()
	{
		if (!_damageData.defaultValueSet)
			_damageData.defaultValue = _damage;
	}

	protected override void Awake()
    {
		base.Awake();

		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
		_initialPriority = _priority;

		_startAnim = _animationName;
	}
	
	private void Start()
    {
		// Landing, a red melee hit and the refresh event are the only places that set _canAttack
		// true again.
		_manager.physicsManager.ReachedGround += ReachedGround;
		_pawn.DealtDamage += PawnDealtDamage;

		_manager.BehaviourEvent += HandleBehaviourEvent;
	}
	
	/// <summary>
	/// Runs when the first attack starts; the combo steps later are picked in ExecuteInternal
	/// without running this again.
	/// </summary>
	protected override void InitiateInternal()
    {
		base.InitiateInternal();
		
		// If there are combo animations, start from the first
		if (_comboAnim.Length > 0)
			_animationName = _startAnim;
		
		// reset timer, save activation time
		_lastActivationTime = Time.time;

		// get direction and save it
		_direction = _manager._controller.GetInputDirection();

		// if there's no input direction
		// (i.e. the player is falling and only pressed the button)
		// use previous "facing" to calculate the attack
		if (_direction.x == 0)
			_direction.x = _lastActiveDirection.x;

		// if the new direction is not just about the y (a mistake)
		// save the direction as last known
		if (Mathf.Abs(_direction.x) > 0)
			_lastActiveDirection = _direction;

		_pawn.damage = _damageData.GetValue();
		
		// With _oncePerAirTime set, only one air attack can start until landing or a refresh
		// event.
		if(_oncePerAirTime)
			_canAttack = false;
	}
	
	protected override void TerminateInternal()
    {
		base.TerminateInternal();

		_comboIndex = 0;
		_canCombo = false;
        _ignoreGravity = false;
		_pawn.damage = 0;
		
		_priority = _initialPriority;

		// sometimes the player can be in air once the attack has finished
		// prevent further gravity change (until refreshed by ReachedGround)
		if(!_oncePerAirTime && !_manager.physicsManager.isGrounded)
			_preventGravityChanges = true;
	}
	
	/// <summary>
	/// Landing ends the attack unless the current clip plays once, so a one-shot landing clip can
	/// still finish.
	/// </summary>
	protected override void ExecuteInternal()
    {
		// if we reach ground, just remove all velocity and let the "Idle" do the rest
		if( _manager.physicsManager.isGrounded &&
            _animator.CurrentClip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Once)
        {
			_manager.physicsManager.ChangeVelocityInternal(new Vector2(0, 0));
			Terminate();
			base.ExecuteInternal();
			return;
		}
		
		float yVelocity = 0.0f;
         
        // apparently Terminate() doesn't work in the next couple of frames. Therefore add this
        if (_ignoreGravity && !_preventGravityChanges)
		    yVelocity = _rbProxy.velocity.y + (_manager.physicsManager.isGrounded ? 0f : GameConst.WORLD_GRAVITY * Time.deltaTime); 
        else
            yVelocity = _rbProxy.velocity.y - _additionalGravity * Time.deltaTime;  // can't just ignore gravity. Let a bit gravity influence
		
		_manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, yVelocity));

		// if we get input, refresh timer
		if (_manager._controller.GetButtonDown("Attack"))
			_lastButtonPressedTime = Time.realtimeSinceStartup;

        // The press must fall within the last 0.2 s of real time and the combo window must be
        // open. With _oncePerAirTime set, a combo step also uses up the air attack, so another
        // step needs a refresh first.
        if (_canAttack && _canCombo && Time.realtimeSinceStartup - _lastButtonPressedTime < 0.2f && _comboIndex < _comboAnim.Length && !_manager.physicsManager.isGrounded)
        {
			if(_oncePerAirTime)
				_canAttack = false;
			else
				_preventGravityChanges = true;

			// get direction and save it (allows new direction per every combo)
			_direction = _manager._controller.GetInputDirection();

			if (Mathf.Abs(_direction.x) > 0)
				_lastActiveDirection = _direction;

			_animationName = _comboAnim[_comboIndex];
			_comboIndex++;
			
			// For example, with 3 combo animations and _comboLoopIndex 1, the index goes 0, 1, 2,
			// 1, 2, and so on.
			if (_comboLoopIndex >= 0 && _comboIndex >= _comboAnim.Length)
				_comboIndex = _comboLoopIndex;

			_canCombo = false;
			// Clearing the press time means one press can't start two combo steps.
			_lastButtonPressedTime = 0;
		}
		
		base.ExecuteInternal();
	}
	
	public override bool CanExecute()
    {
		// The cooldown uses scaled Time.time, but the combo window uses realtimeSinceStartup, so
		// pausing or slowing time affects the two differently.
		return	Time.time - _lastActivationTime > _cooldown &&
				_manager._controller.GetButtonDown("Attack") &&
				base.CanExecute() &&
				!_manager.physicsManager.isGrounded &&
				_canAttack;
	}
	
	public void ReachedGround()
    {
		RefreshAirAttack();
	}

	public void PawnDealtDamage(DamageDefine define, Pawn target)
	{
		// Only red melee hits refresh the air attack. When gravity changes are blocked, vertical
		// speed is zeroed and the player hangs as the hit lands.
		if (define.IsDamageType(DamageType.RED_MELEE_ATTACK))
		{
			// UGLY: this might be overwritten by a later behaviour
			// IMPORTANT: the melee does not deals damage instantly, but after an animation.
			// That's why it is possible to reset the gravitation now, and then allow for another gravity change
			if (_preventGravityChanges)
			{
				_manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, 0f));
				_ignoreGravity = true;
			}

			RefreshAirAttack();
		}
	}

	private void HandleBehaviourEvent(BehaviourEventType behaviourEvent)
	{
		if (behaviourEvent == BehaviourEventType.PLAYER_REFRESH_AIR_ATTACK)
			RefreshAirAttack();
	}

	private void RefreshAirAttack()
	{
		_preventGravityChanges = false;
		_canAttack = true;
	}
	
	protected override void EventTriggered(string eventName, string eventArg)
    {
		switch (eventName)
        {
            case "CanCombo":
			    _canCombo = true;
			break;

            case "StopCombo":
			    _canCombo = false;
                break;

            case "CanInterrupt":
			    _priority = _interruptablePriority;
			break;

            case "IgnoreGravity":
			    if (!_preventGravityChanges)
			    {
				    // set y velocity zero and don't apply gravitation
                    _manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, 0));
                    _ignoreGravity = true;
			    }
			    break;
            case "NormalGravity":
			    if (!_preventGravityChanges)
				    _ignoreGravity = false;
                break;

            case "SpecialGravity":
			    if (!_preventGravityChanges)
                    _manager.physicsManager.ChangeVelocityInternal(new Vector2(_rbProxy.velocity.x, _yVelocityBoost));
			    break;
		}
	}
	
	/// <summary>
	/// The rule has the form "old&gt;new". Every combo entry equal to "old" is renamed; a rule with
	/// no '&gt;' changes nothing.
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
