/*
 * Damages pawns on first contact, then again at most once per _damageCooldown while they stay in
 * contact, tracking each pawn's last hit time. With _shareGlobalCooldown set, these times live in
 * a static dictionary per _globalCooldownGroup, so all instances in a group share one cooldown per
 * pawn. Otherwise each instance keeps its own times and forgets them on disable. A regular damage
 * of -1 or less switches to enter-only mode, where damage happens only on trigger entry. Hits gain
 * knockback when _ministunOnDamage is set and pass through the attacking pawn's outgoing modifiers
 * when such a pawn is found.
 */
using System.Collections.Generic;
using UnityEngine;

public class PeriodicDamageOnCollision : BaseOnCollide
{
	public DamageType _type;
	public PawnType _pawnType;
	[HideInInspector]
	[SerializeField]
	private float _firstDamage = -1f;
	public BalanceDataBundle _firstDamageData;
	[HideInInspector]
	[SerializeField]
	private float _damage;
	public BalanceDataBundle _damageData;
	public float _damageCooldown;
	public bool _ministunOnDamage = true;
	public GameObject _forceEnableWhenDamageDone;
	protected bool _onlyDamageOnTriggerEnter;
	protected Pawn _pawn;
	public bool _shareGlobalCooldown = true;
	public string _globalCooldownGroup = "Default";
	protected Dictionary<Pawn, float> _damageMemory = new Dictionary<Pawn, float>();
	protected float[] _knockbackInfo = new float[4];

	private void OnValidate()
	{
		if(!this._damageData.defaultValueSet)
		{
			this._damageData.defaultValue = this._damage;
		}
		if(!this._firstDamageData.defaultValueSet)
		{
			this._firstDamageData.defaultValue = this._firstDamage;
		}
	}

	private void OnDisable()
	{
		if(!this._shareGlobalCooldown)
		{
			this._damageMemory.Clear();
		}
	}

	private void Awake()
	{
		// The mode is decided once in Awake, so later changes to the balance value don't switch
		// it.
		this._onlyDamageOnTriggerEnter = (this._damageData.GetValue() <= -1f);
	}

	public static void ClearDamageMemory()
	{
		PeriodicDamageOnCollision._staticDamageMemory.Clear();
	}

	protected virtual void Start()
	{
		if(this._shareGlobalCooldown)
		{
			if(!PeriodicDamageOnCollision._staticDamageMemory.ContainsKey(this._globalCooldownGroup))
			{
				PeriodicDamageOnCollision._staticDamageMemory.Add(this._globalCooldownGroup, new Dictionary<Pawn, float>());
			}
			// Replaces the instance's own dictionary with the group's shared one; its entries
			// persist across instances until ClearDamageMemory.
			this._damageMemory = PeriodicDamageOnCollision._staticDamageMemory[this._globalCooldownGroup];
		}
		this._knockbackInfo[0] = 5f;
		this._knockbackInfo[1] = 0.2f;
		this._knockbackInfo[2] = 0f;
		this._knockbackInfo[3] = 0f;
		Rigidbody2D rb = base.GetComponentInParent<Rigidbody2D>();
		if(rb != null)
		{
			Pawn pawn = rb.GetComponentInChildren<Pawn>();
			if(pawn != null)
			{
				this._pawn = pawn;
			}
		}
	}

	protected override void InternalRelayedOnTriggerStay2D(Collider2D collider, Collider2D self)
	{
		if(!this._onlyDamageOnTriggerEnter)
		{
			Pawn target = GameUtil.GetColliderBestPawn(collider);
			// Only pawns first recorded on entry are damaged here. With a cooldown of 0.5 and
			// entry at 1.0, a stay at 1.3 does nothing, while one at 1.5 hits and records 1.5.
			if(target != null && this._damageMemory.ContainsKey(target) && Time.time - this._damageMemory[target] >= this._damageCooldown)
			{
				this.DamagePawn(target, this._damageData.GetValue());
				this._damageMemory[target] = Time.time;
			}
		}
	}

	protected virtual void AdditionalPeriodicDamageFX(Collider2D collider, Collider2D self)
	{
	}

	protected override void InternalRelayedOnTriggerEnter2D(Collider2D collider, Collider2D self)
	{
		Pawn target = GameUtil.GetColliderBestPawn(collider);
		if(target != null)
		{
			if(!this._damageMemory.ContainsKey(target))
			{
				float firstDamage = this._firstDamageData.GetValue();
				// A first damage of -1 or less means the regular damage is used instead.
				this.DamagePawn(target, (firstDamage <= -1f) ? this._damageData.GetValue() : firstDamage);
				this._damageMemory.Add(target, Time.time);
				this.AdditionalPeriodicDamageFX(collider, self);
			}
			else if(this._onlyDamageOnTriggerEnter)
			{
				float damage = 0f;
				if(Time.time - this._damageMemory[target] >= this._damageCooldown)
				{

					damage = _firstDamageData.GetValue();
					if (damage <= -1f)
						damage = _damageData.GetValue();

					this._damageMemory[target] = Time.time;
				}
				// This runs even when the cooldown hasn't elapsed, with zero damage in that case,
				// so the knockback flag and the force-enable toggle still apply.
				this.DamagePawn(target, damage);
				this.AdditionalPeriodicDamageFX(collider, self);
			}
		}
	}

	protected virtual void DamagePawn(Pawn pawn, float damage)
	{
		DamageType type = this._type;
		if(this._ministunOnDamage)
		{
			type |= DamageType.KNOCKBACK;
		}
		if(this._pawn != null)
		{
			damage = this._pawn.ModifyOutgoingDamage(ref type, damage);
		}
		pawn.ApplyDamage(new DamageDefine(type, damage, transform.position, this._knockbackInfo, null, this._pawnType));
		if(this._forceEnableWhenDamageDone != null)
		{
			// Turning the object off and on again restarts its OnEnable logic on every hit.
			this._forceEnableWhenDamageDone.SetActive(false);
			this._forceEnableWhenDamageDone.SetActive(true);
		}
	}

	protected void GetAttackingPawn()
	{
		Rigidbody2D rb = base.GetComponentInParent<Rigidbody2D>();
		if(rb != null)
		{
			Pawn pawn = rb.GetComponentInChildren<Pawn>();
			if(pawn != null)
			{
				this._pawn = pawn;
			}
		}
	}

	protected static Dictionary<string, Dictionary<Pawn, float>> _staticDamageMemory = new Dictionary<string, Dictionary<Pawn, float>>();
}
