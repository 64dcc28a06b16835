/*
 * While enabled, kills any pawn that is not a boss or miniboss when the chosen damage type hits it
 * and its health is at or below a percentage of its max health.
 */
using UnityEngine;

public class FinishHimOnEnable : IUIperkDescription {

	[Header("Ennemy health treshold to begin the execute effect (%)")]
	[Range(0, 100)]
	[Tooltip(" if the ennemy's health is under 50 % , execute him for example.")]
	public float _healthTreshold=50;

	[Header("Execute on type of damage")]
	[SerializeField]
	private DamageType _damageType = DamageType.RED_MELEE_ATTACK;

	void OnEnable ()
	{
			GameUtil.PlayerPawn.RealDealtDamage += InstantKill;
	}

	void OnDisable ()
	{
		GameUtil.PlayerPawn.RealDealtDamage -= InstantKill;
	}

	void InstantKill (float realDamage, DamageDefine damageDefine, Pawn pawnDamaged, bool wasAlreadyDead)
	{
		// With maxHealth 200 and a threshold of 50, treshold is 100, so a hit pawn left at 100
		// health or less is set to zero.
		float treshold = (pawnDamaged.maxHealth*_healthTreshold)/100;
		if(pawnDamaged.health <= treshold && pawnDamaged._pawnType != PawnType.PAWN_BOSS && pawnDamaged._pawnType != PawnType.PAWN_MINIBOSS && damageDefine.IsDamageType(_damageType))
		{
			pawnDamaged.health=0;
		}
	}

	public override string GetDescriptionValue ()
	{
		return _healthTreshold.ToString ();
	}
}
