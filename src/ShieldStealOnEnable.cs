/*
 * While enabled, listens to the static RealDealtDamage event. For hits on a pawn that was not
 * already dead, is not PAWN_MISC and does not have _hasNoLife set, it gives the attacking pawn's
 * RegeneratingShield a percentage of the damage.
 */
using UnityEngine;

public class ShieldStealOnEnable : IUIperkDescription {

	[Header("shield drain modifier to apply (%)")]
	public float _shieldStealModifier = 10.0f;
	void OnEnable () {
		GlobalPlayerPawn.RealDealtDamage				+= ApplyShieldSteal;
	}

	void OnDisable () {
		GlobalPlayerPawn.RealDealtDamage				-= ApplyShieldSteal;
	}

	private void ApplyShieldSteal(float realDamage, DamageDefine damageDefine, Pawn pawnDamaged, bool wasAlreadyDead) {
		if (pawnDamaged != null && pawnDamaged._pawnType != PawnType.PAWN_MISC && !wasAlreadyDead
			&& damageDefine.pawn != null && !pawnDamaged._hasNoLife) {
			RegeneratingShield shieldToGiveShardBack = damageDefine.pawn._shield.GetComponent<RegeneratingShield> ();

			if (shieldToGiveShardBack) {
				// Uses the smaller of real and nominal damage, so 30 real against 20 nominal at 10
				// percent adds 2.
				shieldToGiveShardBack.shieldValue	+= Mathf.Min (realDamage, damageDefine.damage) * (this._shieldStealModifier/100.0f);
			}
		}
	}

	public override string  GetDescriptionValue()
	{
		return this._shieldStealModifier.ToString();
	}
}
