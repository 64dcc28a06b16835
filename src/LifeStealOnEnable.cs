/*
 * While enabled, heals the player by a percentage of the damage dealt to living pawns that are not
 * the player.
 */
using UnityEngine;

public class LifeStealOnEnable : IUIperkDescription {

	[Header("Life steal modifier to apply (%)")]
	public float _lifeStealModifier =10;

	void OnEnable () {
		GlobalPlayerPawn.RealDealtDamage += ApplyLifeSteal;
	}

	void ApplyLifeSteal (float realDamage, DamageDefine damageDefine, Pawn pawnDamaged, bool wasAlreadyDead)
	{
		if(pawnDamaged != null && pawnDamaged._pawnType != PawnType.PAWN_PLAYER  && !wasAlreadyDead && !pawnDamaged._hasNoLife)
		{
			// Healing uses the smaller of the applied and the nominal damage: 30 real of 50
			// nominal at 10% gives 3 health.
			GameUtil.PlayerPawn.health += Mathf.Min(realDamage,damageDefine.damage)*(_lifeStealModifier/100f);
		}
	}

	void OnDisable () {
		GlobalPlayerPawn.RealDealtDamage -= ApplyLifeSteal;
	}

	public override string GetDescriptionValue ()
	{
		return _lifeStealModifier.ToString ();
	}
}
