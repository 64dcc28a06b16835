/*
 * Deals standard, ownerless damage scaled by Time.deltaTime to any pawn staying in this trigger,
 * so the balance value works as a per-second rate. OnValidate seeds the bundle's default from the
 * hidden field until the bundle has its own default set.
 */
using UnityEngine;

public class DotDamageOnTriggerStay : MonoBehaviour
{
	[HideInInspector]
	[SerializeField]
	private float _damagePerSecond;
	public BalanceDataBundle _damageData;

	private void OnValidate()
	{
		if(!this._damageData.defaultValueSet)
		{
			this._damageData.defaultValue = this._damagePerSecond;
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		Pawn target = GameUtil.GetColliderBestPawn(other);
		if(target != null)
		{
			DamageDefine define = new DamageDefine(DamageType.STANDARD, this._damageData.GetValue() * Time.deltaTime, Vector2.zero, null, PawnType.PAWN_MISC);
			target.ApplyDamage(define);
		}
	}
}
