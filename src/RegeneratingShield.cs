/*
 * A shield holding a pool of points that absorbs hits, breaks when a hit reaches its current
 * value, and refills after a delay. Awake loads the max, delay and rate from balance data when
 * that max is positive; otherwise it keeps all three serialized values. It then fills the shield.
 * Every AbsorbDamage call restarts the regen timer, and Update counts that timer up and
 * regenerates only the time past the delay. With a shield perk active, a break raises
 * ShieldDestroyed only when more than 10 points were left and no cool-down is running.
 */
using UnityEngine;

public class RegeneratingShield : PawnShield {

    [SerializeField, HideInInspector]
    float _shieldMaxValue = 100f;

    [SerializeField, HideInInspector]
    float _shieldRegenTime = 8f;

    [SerializeField, HideInInspector]
    float _shieldRegenRate = 20f;

    public BalanceDataBundle _shieldMaxValueData;
    public BalanceDataBundle _shieldRegenTimeData;
    public BalanceDataBundle _shieldRegenRateData;

    [SerializeField] bool _instantRegen;
    [SerializeField] bool _cancelKnockback;

    public bool _updateWhileDisabled = true;

    /// <summary>
    /// Length of the cool-down between perk-path destroy events. Its timer only runs in Update
    /// while the shield is below max.
    /// </summary>
    float _newDestroyShieldTime = 5f;

    float _shieldRegenTimer = 0f;
    float _destroyShieldTimer = 0f;
    bool _destroyShieldTimerCanStart = false;

    float _shieldValue = 0;

    float _lastUpdateTime;

    void OnValidate() {
        if (!_shieldRegenTimeData.defaultValueSet)
            _shieldRegenTimeData.defaultValue = _shieldRegenTime;
        if (!_shieldRegenRateData.defaultValueSet)
            _shieldRegenRateData.defaultValue = _shieldRegenRate;
        if (!_shieldMaxValueData.defaultValueSet)
            _shieldMaxValueData.defaultValue = _shieldMaxValue;
    }

    void Awake() {
        float maxShieldVal = _shieldMaxValueData.GetValue();
        if (maxShieldVal > 0) {
            _shieldRegenTime = _shieldRegenTimeData.GetValue();
            _shieldRegenRate = _shieldRegenRateData.GetValue();
            _shieldMaxValue = maxShieldVal;
        }
        shieldValue = maxShieldValue;
        _lastUpdateTime = Time.time;
    }

    /// <summary>
    /// Tells UI listeners the shield dropped to 0 without changing _shieldValue; OnEnable reports
    /// the kept value back.
    /// </summary>
    void OnDisable() {
        NotifyMaxValueChanged(_shieldMaxValue);
        NotifyValueChanged(-_shieldValue, 0);
    }

    void OnEnable() {
        NotifyMaxValueChanged(_shieldMaxValue);
        NotifyValueChanged(_shieldValue, _shieldValue);
    }

    protected override void DestroyShield(Vector2 damageSource) {
        shieldValue = 0;
        base.DestroyShield(damageSource);
    }

    public override void RestoreShield() {
        shieldValue = maxShieldValue;
    }

    public override ShieldResult AbsorbDamage(float damage, Vector2 damageSource, DamageType damageType) {
        // Every call restarts the regen delay, even on an empty shield or with zero damage.
        _shieldRegenTimer = 0;
        // An empty shield passes everything through uncancelled. Damage of 0 or less also passes
        // through, cancelled only if _cancelKnockback is set.
        if (_shieldValue <= 0)
            return new ShieldResult(damage, false);
        else if (damage <= 0)
            return new ShieldResult(damage, _cancelKnockback);

        // Example with 30 points: 10 damage leaves 20 and returns 0 residual, while 50 damage
        // empties the shield and returns 20. Damage equal to the value returns 0 residual but
        // still counts as a break.
        var tmp = damage - shieldValue;
        var tmp2 = shieldValue;
        shieldValue -= damage;
        if (tmp < 0) {
            NotifyShieldDamaged(damageSource);
            return new ShieldResult(0, _cancelKnockback);
        }
        else {
            // When a perk is active and either the cool-down is running or 10 points or less were
            // left, the value still drops to 0 but ShieldDestroyed is not raised.
            if (CheckAnyShieldPerkActive()) {
                if (!_destroyShieldTimerCanStart && tmp2 > 10) {
                    _destroyShieldTimer = 0;
                    _destroyShieldTimerCanStart = true;
                    DestroyShield(damageSource);
                }
            }
            else {
                DestroyShield(damageSource);
            }
        return new ShieldResult(tmp, false);
        }
    }

    void Update() {
        // With _updateWhileDisabled, the step is measured from the last Update, so time spent
        // disabled counts once the object updates again.
        var deltaTime = _updateWhileDisabled ? (Time.time - _lastUpdateTime) : Time.deltaTime;
        _lastUpdateTime = Time.time;
        if (_shieldValue < maxShieldValue) {
            // While the delay is running, only the time past it regenerates. With delay 8, timer
            // 7.9 and step 0.3, the timer becomes 8.2 and 0.2 s regenerates, which is 4 points at
            // rate 20.
            if (_shieldRegenTimer < shieldRegenTime) {
                _shieldRegenTimer += deltaTime;
                deltaTime = Mathf.Max(0, _shieldRegenTimer - shieldRegenTime);
            }

            if (deltaTime > 0) {
                if (instantRegen) {
                    shieldValue = maxShieldValue;
                }
                else {
                    shieldValue = Mathf.Min(_shieldValue + shieldRegenRate * deltaTime, maxShieldValue);
                }
            }

            if (_destroyShieldTimerCanStart && _destroyShieldTimer < _newDestroyShieldTime) {
                // Advances by Time.deltaTime rather than by the adjusted step.
                _destroyShieldTimer += Time.deltaTime;
                if (_destroyShieldTimer > _newDestroyShieldTime)
                    _destroyShieldTimerCanStart = false;
            }
        }
    }

    bool CheckAnyShieldPerkActive() {
        return SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(PerkType.PERK_SHIELD_DRAIN) || SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(PerkType.PERK_SHIELD_ABSORB) || SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(PerkType.PERK_SHIELD_OVERDRIVE);
    }

    /// <summary>
    /// Both report 0 while the object is inactive, and Pawn.maxHealthAndShield picks this up.
    /// </summary>
    public override float GetProgress() {
        return gameObject.activeSelf ? (_shieldValue / maxShieldValue) : 0f;
    }

    public override float GetMaxValue() {
        return gameObject.activeSelf ? maxShieldValue : 0f;
    }

    public float maxShieldValue {
        get {
            return _shieldMaxValue;
        }
        // Lowering the max clamps the current value directly, without a value-change notification.
        set {
            if (_shieldMaxValue != value) {
                _shieldMaxValue = value;

                if (_shieldValue > _shieldMaxValue) {
                    _shieldValue = _shieldMaxValue;
                }

                NotifyMaxValueChanged(maxShieldValue);
            }
        }
    }

    public float shieldValue {
        get {
            return _shieldValue;
        }
        set {
            var previousShieldValue = _shieldValue;
            _shieldValue = Mathf.Clamp(value, 0, maxShieldValue);

            if (_shieldValue != previousShieldValue) {
                NotifyValueChanged(_shieldValue - previousShieldValue, _shieldValue);
            }
        }
    }

    public float shieldRegenRate {
        get {
            return _shieldRegenRate;
        }
        set {
            if (value != _shieldRegenRate) {
                _shieldRegenRate = value;
            }
        }
    }

    public float shieldRegenTime {
        get {
            return _shieldRegenTime;
        }
        set {
            if (value != _shieldRegenTime) {
                _shieldRegenTime = value;
            }
        }
    }

    public bool instantRegen {
        get {
            return _instantRegen;
        }
        set {
            if (value != _instantRegen) {
                _instantRegen = value;
            }
        }
    }

    /// <summary>
    /// Uses the configured max, not the current value.
    /// </summary>
    public override float effectiveHealthIncrease { get { return _shieldMaxValue; } }

}
