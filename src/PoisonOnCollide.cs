/*
 * Turns a collide hit into pure poison: 0 damage plus the POISON flag, with _poisonDuration as
 * typeValues[0] and the owner pawn as source.
 */
using UnityEngine;

public class PoisonOnCollide : DamageOnCollide
{
	public float _poisonDuration = 30f;

	protected override DamageDefine CreateDamageDefine(DamageType damageType, float damage)
	{
		return new DamageDefine(damageType | DamageType.POISON, 0f, Vector2.zero, _poisonDuration, _ownerPawn);
	}
}
