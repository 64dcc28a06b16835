/*
 * Scales the inherited knockback speed and time by damage over _baseDamage and sends a zero-damage
 * knockback define from the owner pawn.
 */
using UnityEngine;

public class DamageBasedKnockbackOnCollide : KnockbackOnCollide
{
    public float _baseDamage;


    private float[] _modifiedKnockbackInfo = new float[2];

    protected override DamageDefine CreateDamageDefine(DamageType damageType, float damage)
    {
        // Speed 10 with damage 30 and base 20 gives 15; time scales the same way.
        _modifiedKnockbackInfo[0] = _knockbackInfo[0] * damage / _baseDamage;
        _modifiedKnockbackInfo[1] = _knockbackInfo[1] * damage / _baseDamage;
        return new DamageDefine(damageType | DamageType.KNOCKBACK, 0f, _ownerPawn.transform.position, _modifiedKnockbackInfo, _ownerPawn, PawnType.PAWN_MISC);
    }
}
