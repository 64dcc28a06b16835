/*
 * DamageOnCollide whose hits carry only knockback: zero damage, the owner's position as origin,
 * and an array holding speed, time and the fixed direction's x and y.
 */
using UnityEngine;

public class KnockbackOnCollide : DamageOnCollide
{
	public Vector2 _fixedKnockbackDirection;
	public float _knockbackSpeed = 10f;
	public float _knockbackTime = 1f;
	protected float[] _knockbackInfo = new float[4];

	protected override void Initialize()
	{
		// Filled before base.Initialize, so the array is ready when the first hit is built.
		this._knockbackInfo[0] = this._knockbackSpeed;
		this._knockbackInfo[1] = this._knockbackTime;
		this._knockbackInfo[2] = this._fixedKnockbackDirection.x;
		this._knockbackInfo[3] = this._fixedKnockbackDirection.y;
		base.Initialize();
	}

	protected override DamageDefine CreateDamageDefine(DamageType damageType, float damage)
	{
		// The damage argument and the owner's outgoing modifiers are not applied here.
		return new DamageDefine(damageType | DamageType.KNOCKBACK, 0f, this._ownerPawn.transform.position, this._knockbackInfo, this._ownerPawn, PawnType.PAWN_MISC);
	}
}
