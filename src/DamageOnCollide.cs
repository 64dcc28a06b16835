/*
 * Deals a one-time hit to each pawn whose collider enters this trigger, on behalf of the pawn
 * found under the nearest parent Rigidbody2D. Initialization runs lazily from Start or from the
 * first trigger, and it caches that root and its owner pawn. Targets pass through a chain of
 * filters. DamagePawn then folds in any ColliderDamageReaction, CreateDamageDefine applies the
 * owner's outgoing-damage modifiers, and DealtDamage notifies listeners. The hit list is cleared
 * on every enable and disable, so each activation can hit a given pawn once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DamageOnCollide : BaseOnCollide
{
	protected Pawn _ownerPawn;
	protected Transform _rbRoot;
	private bool _isInitialized;
	private float _damage;
	public DamageType _damageType = DamageType.DODGEABLE;
	/// <summary>
	/// Pawns already hit during this activation, checked before damaging so that several colliders
	/// of one pawn don't hit it twice.
	/// </summary>
	private List<Pawn> _damagedPawn = new List<Pawn>();
	public ActionDelegate<Action> DealtDamage = new ActionDelegate<Action>();

	protected virtual void OnEnable()
	{
		this._damagedPawn.Clear();
		// After initialization this re-reads the owner's damage on each re-enable; on the first
		// enable _ownerPawn is still null, and Initialize sets the value instead.
		if(this._ownerPawn != null)
		{
			this._damage = this._ownerPawn.damage;
		}
	}

	private void OnDisable()
	{
		this._damagedPawn.Clear();
	}

	private void Start()
	{
		if(!this._isInitialized)
		{
			this.Initialize();
		}
	}

	protected virtual void Initialize()
	{
		this._rbRoot = base.GetComponentInParent<Rigidbody2D>().transform;
		this._ownerPawn = this._rbRoot.GetComponentInChildren<Pawn>();
		this._damage = this._ownerPawn.damage;
		this._isInitialized = true;
	}

	protected override void InternalRelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
	{
		if(!this._isInitialized)
		{
			this.Initialize();
		}
		Pawn target = GameUtil.GetColliderBestPawn(other);
		if(!(target == null) && this._ownerPawn != null)
		{
			if(!(target == this._ownerPawn))
			{
				// A trigger collider only counts when its pawn opts in through
				// _triggersCanBeDamaged.
				if(!other.isTrigger || target._triggersCanBeDamaged)
				{
					if(!this._damagedPawn.Contains(target))
					{
						if(!(target == this._ownerPawn.pawnOwner))
						{
							float modifiedDamage = this._damage;
							// The reaction component sits on the hit collider's parent; a collider
							// without a parent, or a parent without one, has none.
							ColliderDamageReaction modifier = other.transform.parent != null ? other.transform.parent.GetComponent<ColliderDamageReaction>() : null;
							this.DamagePawn(target, this._damageType, modifiedDamage, modifier);
							this._damagedPawn.Add(target);
							this.ApplyAdditionalDamageFX(other, self);
						}
					}
				}
			}
		}
	}

	protected virtual void ApplyAdditionalDamageFX(Collider2D other, Collider2D self)
	{
	}

	protected virtual void DamagePawn(Pawn pawn, DamageType damageType, float damage, ColliderDamageReaction modifier)
	{
		if(modifier!=null)
		{
			// Example: a base damage of 10 with a modifier of 1.5 becomes 15 before the owner's
			// outgoing modifiers, and the reaction's type flags are OR-ed in.
			damage *= modifier._damageModifier;
			damageType |= modifier._damageType;
		}
		DamageDefine damageDefine = this.CreateDamageDefine(damageType, damage);
		pawn.ApplyDamage(damageDefine);
		if(modifier!=null)
		{
			// The reaction receives the final define, after CreateDamageDefine has changed it.
			modifier.ReactToDamage(damageDefine);
		}
		ActionDelegateOverride.Invoke(this.DealtDamage);
	}

	protected virtual DamageDefine CreateDamageDefine(DamageType damageType, float damage)
	{
		float totalDamage = this._ownerPawn.ModifyOutgoingDamage(ref damageType, damage);
		return new DamageDefine(damageType, totalDamage, this._rbRoot.position, this._ownerPawn, PawnType.PAWN_MISC);
	}
}
