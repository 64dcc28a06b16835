/*
 * DamageOnCollide that, on a fast enough non-trigger contact (or any contact when _ignoreTriggers
 * is off), runs the normal hit logic and then sets its owner's health to zero. When _applyDamage
 * is off, the hit deals no damage.
 */
using UnityEngine;

public class ExplodeOnCollide : DamageOnCollide
{
	public float _minimumSpeed;
	private float _lastSpeedSqr;
	public bool _applyDamage = true;
	public bool _ignoreTriggers = true;

	private void FixedUpdate()
	{
		if(this._rbRoot)
		{
			this._lastSpeedSqr = this._rbRoot.GetComponent<Rigidbody2D>().velocity.sqrMagnitude;
		}
	}

	protected override void InternalRelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
	{
		if(!other.isTrigger || !this._ignoreTriggers)
		{
			// Compares squared speeds recorded in FixedUpdate: a _minimumSpeed of 4 needs a
			// squared speed of at least 16, and zero skips the check.
			if(this._minimumSpeed == 0f || this._lastSpeedSqr >= this._minimumSpeed * this._minimumSpeed)
			{
				base.InternalRelayedOnTriggerEnter2D(other, self);
				this._ownerPawn.health = 0f;
			}
		}
	}

	protected override void DamagePawn(Pawn pawn, DamageType damageType, float damage, ColliderDamageReaction modifier)
	{
		if(this._applyDamage)
		{
			base.DamagePawn(pawn, damageType, damage, modifier);
		}
	}
}
