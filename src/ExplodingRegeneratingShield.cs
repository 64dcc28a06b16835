/*
 * While explosion is armed, counts absorbed hits and, every _nbHitRequired hits, sets the damage
 * object's value from the max shield and restarts the explosion effect. The damage itself always
 * goes on to the base regenerating shield.
 */
using UnityEngine;

public class ExplodingRegeneratingShield : RegeneratingShield {
    public GameObject _explodingEffect;
    public DamageAndKnockbackOnCollision _damageObject;
    public int _nbHitRequired;
    public float _maxShieldToDamageRatio = 0.5f;

    private bool _canExplode;
    private int _nbHitAbsorbed;

    public bool canExplode {
        set {
            _canExplode = value;
        }
    }
    
    protected override void DestroyShield(Vector2 damageSource) {
        // Destroying the shield also resets the hit count.
        _nbHitAbsorbed = 0;
        base.DestroyShield(damageSource);
    }

    public override ShieldResult AbsorbDamage(float damage, UnityEngine.Vector2 damageSource, DamageType damageType) {
        if (_canExplode) {
            _nbHitAbsorbed++;
            if (_nbHitAbsorbed >= _nbHitRequired) {
                // With _nbHitRequired of 3, hits 3, 6, 9 and so on trigger the explosion.
                _nbHitAbsorbed -= _nbHitRequired;
                _damageObject._damageData.defaultValue = _maxShieldToDamageRatio * maxShieldValue;
                _explodingEffect.SetActive(false);
                // Turning the effect off then on restarts it even if it is already active.
                _explodingEffect.SetActive(true);
            }
        }

        return base.AbsorbDamage(damage, damageSource, damageType);
    }
}
