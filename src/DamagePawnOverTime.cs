/*
 * Applies damage from the balance data to a fixed pawn on a timer while enabled, optionally once
 * more at enable time, and cancels all scheduled calls on disable.
 */
using UnityEngine;

public class DamagePawnOverTime : MonoBehaviour
{
	public Pawn _pawn;
	public BehaviourManager _manager;
	public DamageType _damageType;
	[HideInInspector]
	[SerializeField]
	private float _damage;
	public BalanceDataBundle _damageData;
	public float _damageInterval;
	public float _firstDamageTime;
	public bool _damageOnEnable;

	private void OnValidate()
	{
		if(!this._damageData.defaultValueSet)
		{
			this._damageData.defaultValue = this._damage;
		}
	}

	private void Reset()
	{
		Rigidbody2D rb = base.GetComponentInParent<Rigidbody2D>();
		if(rb != null)
		{
			this._pawn = rb.GetComponentInChildren<Pawn>();
		}
	}

	private void OnEnable()
	{
		base.Invoke("DamagePawn", this._firstDamageTime);
		// Together with the single Invoke above, this hits at _firstDamageTime and then every
		// _damageInterval after it; a first time of 0.5 and an interval of 2 give hits at 0.5, 2.5
		// and 4.5.
		base.InvokeRepeating("DamagePawn", this._damageInterval + this._firstDamageTime, this._damageInterval);
		if(this._damageOnEnable)
		{
			this.DamagePawn();
		}
	}

	private void OnDisable()
	{
		base.CancelInvoke();
	}

	private void DamagePawn()
	{
		// With a manager, the damage origin is offset from the pawn by the manager's last active
		// direction; without one, it is this object's position.
		DamageDefine define = new DamageDefine(this._damageType, this._damageData.GetValue(), (this._manager != null) ? (Vector2)this._pawn.transform.position + this._manager.lastActiveDirection : (Vector2)base.transform.position, null, PawnType.PAWN_MISC);
		this._pawn.ApplyDamage(define);
	}
}
