/*
 * Strengthens DamageOnCollide hits: ORs in _damageType, scales the damage by _pawnDamageMultiplier
 * and adds a flat bonus from balance data, so 10 × 1.5 + 5 gives 20. OnValidate seeds the bonus
 * default from the hidden _bonusDamage.
 */
using UnityEngine;

public class SpecialDamageOnCollide : DamageOnCollide
{
	public BalanceDataBundle _bonusDamageData;

	[HideInInspector]
	[SerializeField]
	private float _bonusDamage = 10f;

	public float _pawnDamageMultiplier = 1f;

	private void OnValidate()
	{
		if (!_bonusDamageData.defaultValueSet)
		{
			_bonusDamageData.defaultValue = _bonusDamage;
		}
	}

	protected override void DamagePawn(Pawn pawn, DamageType damageType, float damage, ColliderDamageReaction modifier)
	{
		base.DamagePawn(pawn, damageType | _damageType, damage * _pawnDamageMultiplier + _bonusDamageData.GetValue(), modifier);
	}
}
