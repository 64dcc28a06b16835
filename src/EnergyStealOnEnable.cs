using UnityEngine;

public class EnergyStealOnEnable : MonoBehaviour {

	private float _damageToDrain=0;

	[Header("Type of damage to apply the energy steal")]
	public DamageType _energyStealOnDamageType = DamageType.RED_MELEE_ATTACK;
	[Header("energy steal modifier to apply (%)")]
	public float _energyStealModifier =10;

	void OnEnable () {
		// DealtDamage stores the amount to drain. RealDealtDamage then applies it, so it relies on
		// the first event firing before the second.
		GameUtil.PlayerPawn.DealtDamage += GetDamageToDrain;
		GameUtil.PlayerPawn.RealDealtDamage += ApplyEnergySteal;
	}

	void ApplyEnergySteal (float realDamage, DamageDefine damageDefine, Pawn pawnDamaged, bool wasAlreadyDead)
	{
		if(!wasAlreadyDead)
		{
			// The modifier is already applied when the amount is stored: 100 damage
			// at 10% gives 10 energy.
			GameUtil.EnergyManager.energy += _damageToDrain;
		}
	}

	void OnDisable () {
		GameUtil.PlayerPawn.DealtDamage -= GetDamageToDrain;
		GameUtil.PlayerPawn.RealDealtDamage -= ApplyEnergySteal;
	}

	void GetDamageToDrain (DamageDefine damageDefine, Pawn pawnDamaged)
	{
		float damage = damageDefine.damage;
		_damageToDrain = 0;
		if(damageDefine.IsDamageType(_energyStealOnDamageType))
		{
			// Bosses give energy only through their weakness part. Other hits on a boss leave the
			// stored value at zero.
			if(pawnDamaged && pawnDamaged._pawnType == PawnType.PAWN_BOSS)
			{
				// pour ignorer les capacites des boss ( ex vampire frappe le bouclier du maraudeur) 
				if(pawnDamaged.GetComponentInParent<BossWeakness>())
				{
					_damageToDrain = damage*(_energyStealModifier/100f);
				}
				return;
			}

			_damageToDrain = damage*(_energyStealModifier/100f);

		}
	}
}
