/*
 * Follow behaviour that flees after being hit: once a short delay passes after a health change,
 * CanExecute returns true and picks the closest target again. GetTargetPoint aims at currentTarget
 * and refreshes it every _StayInSamePositionDuration seconds. Timers only advance when CanExecute
 * or GetTargetPoint is called, so their pace depends on how often they are polled. ResetTimers
 * clears every timer and both flags, ending a flee.
 */
using UnityEngine;

public class FlyingAwayBehaviour : FlyingFollowBehaviour 
{
    private Pawn _pawn;
    private float _damageTimer;
    private float _flyAwayDurationTimer;
    private float _StayInSamePositionDurationTimer;

    private bool _damageTimerStarted;
    private bool _flyAwaytimerStarted;

    public float _timeBeforeFlyAwayAfterDamageReceived = 0.1f;
    public float _FlyAwayDuration = 0.75f;
    public float _StayInSamePositionDuration = 3.0f;

    private GameObject currentTarget;

    protected override void Awake()
    {
        base.Awake();
        // The first target is the closest one within _distance.
        currentTarget = _target.GetClosestTarget(transform, _distance);
        _pawn = _objectRoot.GetComponentInChildren<Pawn>();
        _pawn.ValueChanged += HealthChanged;
    }

    private void HealthChanged(float healthChange, float newHealth)
    {
        // Any health change, healing included, starts the delay.
        _damageTimerStarted = true;
    }

    private void OnDestroy()
    {
        // Subscribed in Awake and removed only here, so changes are noticed even while disabled.
        _pawn.ValueChanged -= HealthChanged;
    }

    protected virtual bool ReceivedDamage()
    {
        if (_damageTimerStarted)
        {
            // E.g. with 0.1 seconds and 0.02 second frames, the sixth call reaches 0.12 and
            // returns true.
            _damageTimer += Time.deltaTime;

            if (_damageTimer > _timeBeforeFlyAwayAfterDamageReceived)
            {
                return true;
            }
            else
                return false;
        }
        else
            return false;
    }

    public void ResetTimers()
    {
        _damageTimer = 0;
        _flyAwayDurationTimer = 0;
        _StayInSamePositionDurationTimer = 0;
        _damageTimerStarted = false;
        _flyAwaytimerStarted = false;
    }

    protected override Vector2 GetTargetPoint() {

        if (_flyAwaytimerStarted)
        {
            // Once _FlyAwayDuration has passed, all timers reset and CanExecute falls back to the
            // base rule.
            if (_flyAwayDurationTimer < _FlyAwayDuration)
            {
                _flyAwayDurationTimer += Time.deltaTime;
            }
            else
            {
                ResetTimers();
            }
        }

        // Runs whether fleeing or not; when the stay time runs out a new closest target is taken
        // and the reset also ends any flee.
        if (_StayInSamePositionDurationTimer < _StayInSamePositionDuration)
        {
            _StayInSamePositionDurationTimer += Time.deltaTime;
        }
        else
        {
            currentTarget = _target.GetClosestTarget(transform, _distance);
            ResetTimers();
        }

        Vector2 position = currentTarget.transform.position;
        return position; 
	}

    public override bool CanExecute()
    {
        if (!_flyAwaytimerStarted)
        {
            // _flyAwaytimerStarted blocks a second start until the timers reset.
            if (ReceivedDamage())
            {
                _flyAwaytimerStarted = true;
                currentTarget = _target.GetClosestTarget(transform, _distance);
                return true;
            }
        }
        return base.CanExecute();
    }
}
