/*
 * Continuous-contact counterpart of DamageOnCollide: while another collider stays in the trigger,
 * it damages that collider's pawn on every call, scaled by Time.deltaTime, and keeps no
 * once-per-pawn list. The owner pawn is resolved in Start from the parent Rigidbody2D. The same
 * filters apply: the owner, the owner's pawnOwner and trigger colliders are excluded. Each hit
 * passes through any ColliderDamageReaction and then through the owner's outgoing modifiers.
 */
using UnityEngine;

public class DotOnCollide : BaseOnCollide
{
	protected Pawn _ownerPawn;
	private float _damage;

	protected virtual void OnEnable()
	{
		if(this._ownerPawn != null)
		{
			this._damage = this._ownerPawn.damage;
		}
	}

	protected virtual void Start()
	{
		Transform parent = base.GetComponentInParent<Rigidbody2D>().transform;
		this._ownerPawn = parent.GetComponentInChildren<Pawn>();
		this._damage = this._ownerPawn.damage;
	}

	protected override void InternalRelayedOnTriggerStay2D(Collider2D other, Collider2D self)
	{
		Pawn target = GameUtil.GetColliderBestPawn(other);
		if(target != null && this._ownerPawn != null && target != this._ownerPawn)
		{
			if(target != this._ownerPawn.pawnOwner)
			{
				if(!other.isTrigger || target._triggersCanBeDamaged)
				{
					DamageType damageType = DamageType.STANDARD;
					float modifiedDamage = this._damage;
					ColliderDamageReaction modifier = other.transform.parent != null ? other.transform.parent.GetComponent<ColliderDamageReaction>() : null;
					// Example: an owner damage of 20 at a deltaTime of 0.02 gives 0.4 for this
					// call, before the modifier is applied.
					this.DamagePawn(target, damageType, modifiedDamage * Time.deltaTime, modifier);
				}
			}
		}
	}

	protected virtual void DamagePawn(Pawn pawn, DamageType damageType, float damage, ColliderDamageReaction modifier)
	{
		if(modifier != null)
		{
			damage *= modifier._damageModifier;
			damageType |= modifier._damageType;
		}
		DamageDefine damageDefine = this.CreateDamageDefine(damageType, damage);
		pawn.ApplyDamage(damageDefine);
		if(modifier != null)
		{
			modifier.ReactToDamage(damageDefine);
		}
	}

	protected virtual DamageDefine CreateDamageDefine(DamageType damageType, float damage)
	{
		float totalDamage = this._ownerPawn.ModifyOutgoingDamage(ref damageType, damage);
		return new DamageDefine(damageType, totalDamage, Vector2.zero, this._ownerPawn, PawnType.PAWN_MISC);
	}
}
