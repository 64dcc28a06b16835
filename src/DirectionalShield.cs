using UnityEngine;

public class DirectionalShield : PawnShield {
    public float _damageMultiplier;
    public Vector2 _reductionDirection;
    public float _tolerance;

    public bool _cancelKnockback = true;

    // Use this for initialization
    void Start() {
        // A unit vector makes the dot product a cosine of the angle.
        _reductionDirection.Normalize();
    }

    public override ShieldResult AbsorbDamage(float damage, Vector2 damageSource, DamageType damageType) {
        Vector2 flattenDamageDir = (damageSource - (Vector2) transform.position).normalized;

        bool isCanceled = false;

        // _tolerance is a cosine: 0.5 covers hits within 60° of _reductionDirection.
        if (Vector2.Dot(flattenDamageDir, _reductionDirection) >= _tolerance) {
            NotifyShieldDamaged(damageSource);
            damage *= _damageMultiplier;

            // A reduced hit carrying KNOCKBACK is canceled (no damage, no knockback) while
            // _cancelKnockback is on.
            if (_cancelKnockback && (damageType & DamageType.KNOCKBACK) != 0) {
                isCanceled = true;
            }
        }

        return new ShieldResult(damage, isCanceled);
    }
}
