/*
 * Base shield. AbsorbDamage raises ShieldDamaged and absorbs the whole hit without cancelling it,
 * so Pawn.ApplyDamage carries on with 0 damage to health. Subclasses override AbsorbDamage,
 * RestoreShield and DestroyShield. effectiveHealthIncrease, which is 0 here, is added by Pawn to a
 * monster's effective health and to the percentage-damage pool.
 */
using UnityEngine;

public class PawnShield : UIWatchable {

	public ActionDelegate<System.Action<Vector2>> ShieldDamaged = new ActionDelegate<System.Action<Vector2>>();
	public ActionDelegate<System.Action<Vector2>> ShieldDestroyed = new ActionDelegate<System.Action<Vector2>>();

    /// <summary>
    /// residualDamage is what reaches health, and isCanceled stops Pawn.ApplyDamage before health.
    /// </summary>
    public struct ShieldResult {
        public float residualDamage;
        public bool isCanceled;

        public ShieldResult(float aDamage, bool aIsCanceled) {
            residualDamage = aDamage;
            isCanceled = aIsCanceled;
        }
    }

    public virtual void RestoreShield() {}

    protected virtual void DestroyShield(Vector2 damageSource) {
        ActionDelegateOverride.Invoke(ShieldDestroyed, damageSource);
    }

    public virtual ShieldResult AbsorbDamage(float damage, Vector2 damageSource, DamageType damageType) {
        NotifyShieldDamaged(damageSource);
        return new ShieldResult(0, false);
    }

    public virtual float effectiveHealthIncrease { get { return 0f; } } //the amount of effective health that a shield gives to monsters

    public void NotifyShieldDamaged(Vector2 damageSource) {
		ActionDelegateOverride.Invoke(ShieldDamaged, damageSource);
	}
}
