/*
 * A pause behaviour that can also fire after damage. A health change on the Pawn under _objectRoot
 * starts a timer, and once it passes _timeBeforeExecuteAfterDamage, CanExecute returns true even
 * if the base refuses. Termination resets it, and turning is refused.
 */
using UnityEngine;

public class FlinchPauseBehaviour : PauseBehaviour
{
	public float _timeBeforeExecuteAfterDamage = 4f;
	
	private Pawn _pawn;
	private float _damageTimer;
	private bool _timerStarted;

	protected override void Awake ()
	{
		base.Awake ();
		
		_pawn = _objectRoot.GetComponentInChildren<Pawn> ();
		_pawn.ValueChanged += HealthChanged;
	}

	protected override void TerminateInternal()
	{
		ResetTimers ();

		base.TerminateInternal();
	}

	void HealthChanged (float healthChange, float newHealth)
	{
		_timerStarted = true;
	}
	
	void OnDestroy ()
	{
		_pawn.ValueChanged -= HealthChanged;
	}
	
	public override bool CanExecute ()
	{
		return base.CanExecute() || ReceivedDamage ();
	}
	
	protected virtual bool ReceivedDamage ()
	{
		if (_timerStarted)
		{
			// The timer advances only while CanExecute is polled.
			_damageTimer += Time.deltaTime;
			
			if (_damageTimer > _timeBeforeExecuteAfterDamage)
			{
				return true;
			}
			return false;
		}
		return false;
	}
	
	public void ResetTimers ()
	{
		_damageTimer = 0;
		_timerStarted = false;
	}

	public override bool CanTurn ()
	{
		return false;
	}
}
