/*
 * Becomes executable for a short window after the pawn loses health, restarting its animation on
 * each hit, and blocks turning.
 */
using UnityEngine;

public class FlinchBehaviour : BaseBehaviour {
	
	/* Members */
	
	private Pawn _pawn;
	
	private float _lastDamagedTime;
	
	/* Unity Methods */

	protected override void Awake() {
		base.Awake();
		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
	}
	
	protected override void OnEnable() {
		_pawn.ValueChanged += PawnDamaged;
		base.OnEnable();
	}
	
	protected override void OnDisable() {
		_pawn.ValueChanged -= PawnDamaged;
		base.OnDisable();
	}
	
	public override bool CanTurn() {
		return false;
	}
	
	public override bool CanExecute() {
		// The window is 2.5 fixed steps; with a 0.02 second step that is 0.05 seconds after the
		// last hit.
		return Time.time - _lastDamagedTime <= Time.fixedDeltaTime * 2.5f;
	}
	
	private void PawnDamaged(float healthChange, float newHealth) {
		// Healing or a zero change does not open the window.
		if(healthChange < 0) {
			_lastDamagedTime = Time.time;
			_restartAnim = true;
		}
	}
}
