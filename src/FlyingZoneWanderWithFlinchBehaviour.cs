/*
 * Wander behaviour with a flinch clip that plays on every Damaged event, whatever the health
 * change, and hands back to the saved animation when it completes; turning is blocked.
 */
using UnityEngine;

public class FlyingZoneWanderWithFlinchBehaviour : FlyingZoneWanderBehaviour {

	/* Unity Editor Members */   

	public string _flinchAnimation;

	/* Members */

	private Pawn _pawn;

	private string _initialAnimationName; 
	
	/* Unity Methods */

	protected override void Awake() {
		base.Awake();
		_pawn = _objectRoot.GetComponentInChildren<Pawn>();

		_initialAnimationName = _animationName;
	}
	
	protected override void OnEnable() {
		_pawn.Damaged += PawnDamaged;
		base.OnEnable();
	}
	
	protected override void OnDisable() {
		_pawn.Damaged -= PawnDamaged;
		base.OnDisable();
	}
	
	public override bool CanTurn() {
		return false;
	}
	
	private void PawnDamaged(DamageDefine damageDefine) {
		// Each hit restarts the clip, so repeated damage replays the flinch from its start.
		_animationName = _flinchAnimation;
		_restartAnim = true;
	}
	
	protected override void AnimationComplete() {
		if(_animationName == _flinchAnimation) {
			_animationName = _initialAnimationName;
		}
		else {
			base.AnimationComplete();
		}
	}
}
