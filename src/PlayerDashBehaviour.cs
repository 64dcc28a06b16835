/*
 * Performs a timed horizontal dash. Initiation takes energy and sets the flying flag. Each frame
 * then pushes an impulse toward the stored facing until _dashTime passes. Termination clears
 * flying, stops all velocity and removes dodge immunity if it was granted. The StartDodge and
 * StopDodge events add and remove DODGEABLE immunity on the pawn, and _isDodging guards them so
 * each change happens only once.
 */
using UnityEngine;

public class PlayerDashBehaviour : BaseBehaviour 
{
    public float _dashTime = 0.5f;
    public float _dashDistance = 5f;
    public float _energyCost = 20f;

	public bool _needDirection;

	private float _dashTimer = 0;
    private bool _isDodging;

    protected Pawn _pawn;

    protected override void Awake()
    {
        base.Awake();

        _pawn = _objectRoot.GetComponentInChildren<Pawn>();
    }

    protected override void ExecuteInternal()
    {
        // Speed is distance over time, for example 5 / 0.5 = 10 units per second, along the sign
        // of the facing x only.
        _manager.physicsManager.ApplyInternalImpulse(Mathf.Sign(_lastActiveDirection.x) * Vector2.right * (_dashDistance / _dashTime), true);

		// The timer grows while below _dashTime, so termination comes on the frame after the limit
		// is reached.
		if( _dashTimer < _dashTime ) _dashTimer += Time.deltaTime;
		else Terminate();
    }

    protected override void InitiateInternal()
    {
        _direction = _manager._controller.GetInputDirection();

        // Vertical-only input keeps the previous facing, so the dash always goes sideways.
        if (Mathf.Abs(_direction.x) > 0)
            _lastActiveDirection = _direction;

        _manager.physicsManager._isFlying = true;

		_dashTimer = 0;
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
        // Zeroing velocity ends the dash with no carried momentum.
        _manager.physicsManager.ChangeVelocityInternal(Vector2.zero);
	}

    public override bool CanExecute()
    {
        return _manager._controller.GetButtonDown("Dodge") && _manager._controller.HasEnoughEnergy(_energyCost) && GetDirectionCondition();
    }

	private bool GetDirectionCondition()
	{
		if (_needDirection) 
		{
			// With _needDirection set, any non-zero stick input counts, vertical included.
			return _manager._controller.GetInputDirection() != Vector2.zero;
		}

		return true;
	}

    protected override void EventTriggered(string eventName, string eventArg)
    {
        if (eventName == "StartDodge")
        {
            if (!_isDodging)
            {
                _isDodging = true;
                _pawn._damageImmunities.Add(DamageType.DODGEABLE);
            }
        }
        else if (eventName == "StopDodge")
        {
            if (_isDodging)
            {
                _isDodging = false;
                _pawn._damageImmunities.Remove(DamageType.DODGEABLE);
            }
        }
    }
}
