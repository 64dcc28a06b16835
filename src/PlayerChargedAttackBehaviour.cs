/*
 * Holds a charge while the RangedAttack button is down. The CanReleaseCharge event opens release,
 * and letting go then switches to the release animation and raises PLAYER_SLAM_RELEASE. Until
 * release, facing can follow the input each frame when _allowDirectionChange is on.
 */
using UnityEngine;

/**
 * Player behaviour for charging an attack (while on ground)
 */
public class PlayerChargedAttackBehaviour : AttackBehaviour
{
	public string _releaseAnim;
	public bool _allowDirectionChange = true;

	private bool _canRelease;
    private string _startAnim;

    protected override void Awake()
    {
        base.Awake();

        // Saved so the charge clip can be restored on each initiation and termination after the
        // release clip has replaced it.
        _startAnim = _animationName;
    }

    protected override void InitiateInternal()
	{
		base.InitiateInternal();

		_direction = _manager._controller.GetInputDirection();
        _animationName = _startAnim;
		_canRelease = false;

		// Zero input keeps the previous facing.
		if(_direction.sqrMagnitude > 0)
			_lastActiveDirection = _direction;
	}

    protected override void TerminateInternal()
    {
        base.TerminateInternal();

        _animationName = _startAnim;
    }

	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();

		if (_canRelease && !_manager._controller.GetButton("RangedAttack"))
		{
			_animationName = _releaseAnim;
			// Cleared so the release event fires only once per charge.
			_canRelease = false;
			TriggerBehaviourEvent(BehaviourEventType.PLAYER_SLAM_RELEASE);
		}
        else if (_allowDirectionChange && _animationName != _releaseAnim)
        {
            _direction = _manager._controller.GetInputDirection();

            if (_direction.sqrMagnitude > 0)
                _lastActiveDirection = _direction;
        }
	}

	public override bool CanExecute()
	{
		return base.CanExecute() && _manager._controller.GetButton("RangedAttack");
	}
	
	protected override void EventTriggered(string eventName, string eventArg)
	{
		if (eventName == "CanReleaseCharge") 
		{
			_canRelease = true;
		}
	}
}
