/*
 * Variant in which a trigger entry also grants a fresh first-hit damage to an already remembered
 * pawn once _resetTimer seconds have passed since that pawn's last recorded hit.
 */
using UnityEngine;

public class PeriodicDamageOnCollisionWithReset : PeriodicDamageOnCollision
{
	[Tooltip("Time before first damage can be applied again")]
	public float _resetTimer = 1f;

	protected override void InternalRelayedOnTriggerEnter2D(Collider2D collider, Collider2D self)
	{
		Pawn target = GameUtil.GetColliderBestPawn(collider);
		if(target != null)
		{
			if(!this._damageMemory.ContainsKey(target))
			{
				float firstDamage = this._firstDamageData.GetValue();
				this.DamagePawn(target, (firstDamage <= -1f) ? this._damageData.GetValue() : firstDamage);
				this._damageMemory.Add(target, Time.time);
			}
			else if(this._damageMemory.ContainsKey(target) && Time.time - this._damageMemory[target] >= this._resetTimer && this._resetTimer > 0f)
			{
				float firstDamage2 = this._firstDamageData.GetValue();
				this.DamagePawn(target, (firstDamage2 <= -1f) ? this._damageData.GetValue() : firstDamage2);
				this._damageMemory[target] = Time.time;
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
				this.DamagePawn(target, damage);
			}
		}
	}
}
