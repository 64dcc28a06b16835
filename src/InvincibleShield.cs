/*
 * Raises ShieldDamaged, then absorbs the whole hit and cancels it. Pawn.ApplyDamage uses this
 * shield even against BYPASS_SHIELD damage.
 */
using UnityEngine;

public class InvincibleShield : PawnShield {

    public override ShieldResult AbsorbDamage(float damage, Vector2 damageSource, DamageType damageType) {
        NotifyShieldDamaged(damageSource);
        return new ShieldResult(0, true);
    }
}
