/*
 * Destroy behaviour that only runs once the pawn's health is at or below zero, and only lets a
 * dead pawn be knocked back.
 */
using UnityEngine;

public class DeathBehaviour : DestroyBehaviour {
	
	/* Members */

	private float _initializeTime;

	protected override void OnEnable() {
		_initializeTime = Time.time;
		base.OnEnable();
	}

    public override bool CanExecute() {
		// The 0.1 second wait after enabling keeps a pawn enabled with zero health from dying on
		// its first frames.
		return _pawn.health <= 0 && base.CanExecute() && Time.time - _initializeTime > 0.1f;
    }

	protected override void TerminateInternal() {
		base.TerminateInternal();
	}

	protected override bool CanBeKnockbacked() {
		return base.CanBeKnockbacked() && _pawn.health <= 0;
	}
}
