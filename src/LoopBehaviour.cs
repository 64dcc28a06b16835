/*
 * Can make the pawn invulnerable from initiation until termination, and by default terminates when
 * disabled mid-run so that invulnerability is lifted.
 */
using UnityEngine;

public class LoopBehaviour : BaseBehaviour {

	/* Unity Editor Members */

	public bool _isInvulnerable;
	public bool _endLoopWhenDisabled = true; 

	/* Members */

	private Pawn _pawn;

	/* Unity Methods */

	protected override void Awake() {
		base.Awake();
		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
	}

	protected override void InitiateInternal() {
		if(_isInvulnerable && _pawn != null) {
            _pawn.isInvulnerable = true;
		}
	
        base.InitiateInternal();
	}

	protected override void TerminateInternal() {
		// Clears the flag whatever set it, including another source of invulnerability.
		if(_isInvulnerable && _pawn != null) {
            _pawn.isInvulnerable = false;
		}

        base.TerminateInternal();
	}

	protected override void OnDisable() {
		if(_endLoopWhenDisabled && _isExecuting) {
			Terminate();
		}

		base.OnDisable();
	}
}
