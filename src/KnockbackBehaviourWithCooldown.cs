/*
 * Knockback that cannot restart until _knockbackCooldown seconds, 0.5 by default, after its last
 * initiation.
 */
using UnityEngine;

public class KnockbackBehaviourWithCooldown : KnockbackBehaviour 
{
	/* Unity Editor Members */
	public float _knockbackCooldown = 0.5f; 

	/* Members */

	private float _lastKnockbackTime; 
	
	protected override void InitiateInternal() {
		base.InitiateInternal();

		// Stamped at initiation, not when the hit lands.
		_lastKnockbackTime = Time.time;
	}

	protected override bool CanBeKnockbacked() {
		return Time.time - _lastKnockbackTime > _knockbackCooldown && base.CanBeKnockbacked();
	}
}
