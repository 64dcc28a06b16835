/*
 * Holds a combatant's health and runs each incoming hit through ApplyDamage in a fixed order: the
 * source's extra types, self and immunity rejection, percentage scaling, incoming modifiers and
 * resistances, the damage number, the source's resistance hooks, a repeat-hit buffer, the shield,
 * health-only resistances, and finally ApplyDirectDamage. The source pawn is called back along the
 * way. ModifyOutgoingDamage is separate and scales a value by this pawn's own modifiers. The
 * health setter clamps the value, honours a counted invulnerability, raises change notifications
 * and reports kills to GameUtil.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Pawn : UIWatchable {

    #region "Public Variables"

    public bool _canShowOnUI = true;
	public string _uiName = string.Empty;

	public string _uiType = string.Empty;

	public PawnType _pawnType;
    [Tooltip("Means it can't be lifestealed/lifedrained")]
	public bool _hasNoLife;
	public bool _triggersCanBeDamaged = true;

    /// <summary>
    /// Used by ModifyOutgoingDamage. A modifier applies only when every flag in its type is present
    /// in the outgoing type, so a modifier with no flags applies to all hits.
    /// </summary>
    public List<DamageModifier> _damageModifiers = new List<DamageModifier>();
    /// <summary>
    /// Incoming multipliers, applied before the shield to any hit that shares at least one flag.
    /// 0.5 halves the damage, 0 blocks it, and several matching entries multiply together.
    /// </summary>
    public List<DamageResistance> _damageResistances = new List<DamageResistance>();
    /// <summary>
    /// Same rule, but applied after the shield, so these only change what reaches health.
    /// </summary>
    public List<DamageResistance> _healthOnlyDamageResistance = new List<DamageResistance>();
    public List<DamageType> _extraDamageTypes = new List<DamageType>();
    /// <summary>
    /// A hit carrying any of these types is rejected before any scaling or shield work.
    /// </summary>
    public List<DamageType> _damageImmunities;
    public PawnShield _shield;
    /// <summary>
    /// Fraction of random spread on outgoing damage; 0.2 gives a factor between 0.8 and 1.2.
    /// </summary>
    public float _damageVariance = 0f;
    public float _damageBufferTime = 0f;
    /// <summary>
    /// Used only by ApplyDirectDamage's buffer: 0 ignores that buffer, 1 applies it fully, and
    /// values between blend the two.
    /// </summary>
    public float _damageBufferPenalty = .5f;
    public float _healthLossBufferTime = 0f;

    #endregion

    #region SERIALIZED PRIVATE VARIABLES

    [SerializeField, HideInInspector]
    float _maxHealth = 100f;

    /// <summary>
    /// Start takes its value as maxHealth when it is positive. OnValidate seeds its default from
    /// maxHealth.
    /// </summary>
    [SerializeField]
    BalanceDataBundle _healthBalanceData;

	#endregion



    #region "Private Variables"

    bool _wasInstaKilled;

    Transform _damageNumberPositionOverride;
    float _health = 100f;
    float _damage;
	/// <summary>
	/// A counter rather than a flag, so overlapping invulnerability requests each need their own
	/// release.
	/// </summary>
	int _isInvulnerable;
    float _modifiedDamage;
    Pawn _pawnOwner;

    /// <summary>
    /// Stays false until Start. Unity runs the first OnEnable before Start, so Start adds
    /// _effectiveHealth to the debug total itself, and only later enables and disables adjust it.
    /// </summary>
    bool _canLogMonsterData;

    float _effectiveHealth; //how much health, including shields, a monster has

    float _lastBufferTime;
    float _lastHealthLossBufferTime;

    float _bufferDamage;
    float _healthLossBufferDamage;

    static int _monsterCounter;

    /// <summary>
    /// Entries get Restore() on the next OnEnable and are then dropped, so each one is restored
    /// once per registration.
    /// </summary>
    List<DestroyBehaviour> _mustRestoreOnEnable = new List<DestroyBehaviour>();

	#endregion

	#region "Event"

	public ActionDelegate<System.Action<DamageDefine>> Damaged = new ActionDelegate<System.Action<DamageDefine>>();
    public ActionDelegate<System.Action<float, DamageDefine, Pawn, bool>> RealDealtDamage = new ActionDelegate<System.Action<float, DamageDefine, Pawn, bool>>();
    public ActionDelegate<System.Action<DamageDefine, Pawn>> DealtDamage = new ActionDelegate<System.Action<DamageDefine, Pawn>>();
    public ActionDelegate<System.Action<float, PawnShield.ShieldResult, DamageDefine, Pawn>> ShieldDealtDamage = new ActionDelegate<System.Action<float, PawnShield.ShieldResult, DamageDefine, Pawn>>();
    /// <summary>
    /// Handlers on the damaged pawn. Their results, combined by
    /// ActionDelegateOverride.InvokeMultiply, scale incoming damage before resistances.
    /// </summary>
    public ActionDelegate<System.Func<DamageDefine, float>> ReturnDamageModifier = new ActionDelegate<System.Func<DamageDefine, float>>();
    /// <summary>
    /// Consulted on the source pawn with pawnType set to the target's type, after the damage number
    /// has been shown.
    /// </summary>
    public ActionDelegate<System.Func<DamageDefine, float>> ReturnDamageResistanceModifier = new ActionDelegate<System.Func<DamageDefine, float>>();
    public ActionDelegate<System.Action> Reinitialize = new ActionDelegate<System.Action>();

    #endregion


    #region "Structs"

    [System.Serializable]
	public class DamageModifier
	{
		public DamageType type;
		public float critChance;
		public float baseMultiplierBonus = 1f;
		public float multiplierBonus = 1f;
		public float critMultiplier = 1f;

        public DamageModifier() { }

		public DamageModifier(DamageModifier other) {
			type = other.type;
			baseMultiplierBonus = other.baseMultiplierBonus;
			multiplierBonus = other.multiplierBonus;
			critChance = other.critChance;
			critMultiplier = other.critMultiplier;
		}
	}

	[System.Serializable]
	public class DamageResistance
	{
		public DamageType type;
		public float resistance;
	}

    #endregion

    void OnValidate() {
        if (!_healthBalanceData.defaultValueSet)
            _healthBalanceData.defaultValue = maxHealth;
    }

    void Start() {
        float health = _healthBalanceData.GetValue();
        if (health > 0) {
            maxHealth = health;
        }
        _health = maxHealth;

        _canLogMonsterData = true;

        if (_pawnType == PawnType.PAWN_MONSTER || _pawnType == PawnType.PAWN_ELITE)
        {
            //add the shield to the _effectiveHealth, if the shield is enabled
            _effectiveHealth = maxHealth + (_shield != null && _shield.gameObject.activeInHierarchy ? _shield.effectiveHealthIncrease : 0);
            ActiveMonsterDebugLog.GetInstance().currentMonstersHealthTotal += _effectiveHealth;
        }
    }

    void OnEnable() {
        if (_pawnType == PawnType.PAWN_MONSTER)
            GameUtil.monsterCounter++;
        else if (_pawnType == PawnType.PAWN_ELITE)
            GameUtil.monsterCounter += 1000;

        if (_canLogMonsterData) {
            if (_pawnType == PawnType.PAWN_MONSTER || _pawnType == PawnType.PAWN_ELITE) {

                ActiveMonsterDebugLog.GetInstance().currentMonstersHealthTotal += _effectiveHealth;
            }
        }

        if (_mustRestoreOnEnable.Count > 0) {
            for (int i = 0; i < _mustRestoreOnEnable.Count; i++) {
                _mustRestoreOnEnable[i].Restore();
            }
            _mustRestoreOnEnable.Clear();
        }
    }

    void OnDisable() {
        if (_pawnType == PawnType.PAWN_MONSTER)
            GameUtil.monsterCounter--;
        else if (_pawnType == PawnType.PAWN_ELITE)
            GameUtil.monsterCounter -= 1000;

        if (_canLogMonsterData) {
            if (_pawnType == PawnType.PAWN_MONSTER || _pawnType == PawnType.PAWN_ELITE) {
                ActiveMonsterDebugLog.GetInstance().currentMonstersHealthTotal -= _effectiveHealth;
            }
        }
    }
	/// <summary>
	/// Clears every invulnerability request and raises Reinitialize; health is left unchanged.
	/// </summary>
	public void ResetPawn() {
		_isInvulnerable = 0;
        ActionDelegateOverride.Invoke(Reinitialize);
	}

    public void NotifyDealtDamage(DamageDefine damageDefine, Pawn pawn) {
        ActionDelegateOverride.Invoke(DealtDamage, damageDefine, pawn);
    }

    public void NotifyRealDealtDamage(float damage, DamageDefine damageDefine, Pawn pawnDamaged, bool wasAlreadyDead) {
        ActionDelegateOverride.Invoke(RealDealtDamage, damage, damageDefine, pawnDamaged, wasAlreadyDead);
    }

    /// <summary>
    /// Returns false when the hit is ignored or cancelled; health is then untouched and Damaged is
    /// not raised. Returns true once ApplyDirectDamage has run, even if the damage came out as 0.
    /// </summary>
    public bool ApplyDamage(DamageDefine damageDefine) {

        if (!gameObject.activeInHierarchy) //this damage stuff can be called from a sendmessage, so pawn can be deactivated by then.
            return false;

        // Taken before any change, so the source pawn can tell hits on a pawn that was already
        // dead apart from others.
        bool wasAlreadyDead = health <= 0;

        //extra damage types
        if (damageDefine.pawn != null) {
            // The source's _extraDamageTypes are ORed into the hit's type, and the rebuilt define
            // carries PAWN_MISC as its pawnType.
            if (damageDefine.pawn._extraDamageTypes.Count > 0) {
                DamageType newDamageType = damageDefine.type;
                foreach (DamageType t in damageDefine.pawn._extraDamageTypes)
                    newDamageType = newDamageType | t;
                damageDefine = new DamageDefine(newDamageType, damageDefine.damage, damageDefine.origin, damageDefine.typeValues, damageDefine.pawn, PawnType.PAWN_MISC);
            }

            // The source hears of the hit here, before the self-hit and immunity checks below can
            // still reject it.
            damageDefine.pawn.NotifyDealtDamage(damageDefine, this);
        }



        //null check for damage absorb pickup
        if (damageDefine.pawn != null) {
            // Hits from this pawn itself, or from a pawn whose pawnOwner is this one, do nothing.
            if (damageDefine.pawn.pawnOwner == this || damageDefine.pawn == this)
                return false;
        }


        //pawn damage immunities handling
        if (_damageImmunities.Any(p => damageDefine.IsDamageType(p)))
            return false;

        float damage = damageDefine.damage;

        // The shield takes part when it is present and active in the hierarchy, unless the hit has
        // BYPASS_SHIELD. An InvincibleShield takes part regardless.
        bool wasShieldHit = _shield != null && (_shield.gameObject.activeInHierarchy && (_shield is InvincibleShield || !damageDefine.IsDamageType(DamageType.BYPASS_SHIELD)));

        // The amount is a percentage of max health, plus the shield's effectiveHealthIncrease when
        // the shield takes part. For example, 25 against 200 health and a 100 shield gives 75. A
        // value of 100 or more marks an insta-kill and becomes 1000, which is ten times that pool.
        if (damageDefine.IsDamageType(DamageType.PERCENTAGE_DAMAGE)) {
            if (damage >= 100) {
                wasInstaKilled = true;
                damage = 1000;
            }
            float maxHealthPlusShield = maxHealth;
            if (wasShieldHit) {
                maxHealthPlusShield += _shield.effectiveHealthIncrease;
            }
            damage = (damage * .01f) * maxHealthPlusShield;
        }

        if (ReturnDamageModifier != null)
            damage *= ActionDelegateOverride.InvokeMultiply(ReturnDamageModifier, damageDefine);

        foreach (var r in _damageResistances.FindAll(p => (p.type & damageDefine.type) != 0)) {
            damage = damage * r.resistance;
        }

        // Shows the amount at this stage, before the source's hooks, the buffer, the shield and
        // health-only resistances. It shows 0 while invulnerable, and appears only when the
        // original damage was positive.
        if (_canShowOnUI && DamageNumberManager.GetInstance() != null && damageDefine.damage > 0) {
            DamageNumberManager.GetInstance().DisplayDamageNumber(_damageNumberPositionOverride != null ? _damageNumberPositionOverride.position : transform.position, isInvulnerable ? 0f : -damage, damageDefine.IsDamageType(DamageType.CRITICAL), this);

        }
        if (damageDefine.pawn) {
            // The attacker's resistance modifiers are told the damaged pawn's type.
            DamageDefine received = damageDefine;
            received.pawnType = _pawnType;
            damage *= ActionDelegateOverride.InvokeMultiply(damageDefine.pawn.ReturnDamageResistanceModifier, received);
        }
        // Example with a 0.5 s window, where the first hit at 10.0 s comes after the last window
        // expired: 30 passes 30; 20 at 10.2 passes 0; 50 at 10.3 passes 20 and becomes the new
        // largest hit. The window starts at the reset and is not extended by later hits.
        if (_damageBufferTime > 0 && damage > 0) {
            if (Time.time - _lastBufferTime > _damageBufferTime) {
                _lastBufferTime = Time.time;
                _bufferDamage = 0;
            }
            var tmpDamage = Mathf.Max(0, damage - _bufferDamage);
            _bufferDamage = Mathf.Max(_bufferDamage, damage);
            damage = tmpDamage;
        }

        if (wasShieldHit) {
            var shieldResult = _shield.AbsorbDamage(damage, damageDefine.origin, damageDefine.type);
            if (damageDefine.pawn != null) {
                ActionDelegateOverride.Invoke(damageDefine.pawn.ShieldDealtDamage, damage - shieldResult.residualDamage, shieldResult, damageDefine, this);
            }
            // A cancelled result stops the hit before health and Damaged, though the shield may
            // already have changed.
            if (shieldResult.isCanceled == true)
                return false;
            damage = shieldResult.residualDamage;
        }

        foreach (var r in _healthOnlyDamageResistance.FindAll(p => (p.type & damageDefine.type) != 0)) {
            damage = damage * r.resistance;
        }

        ApplyDirectDamage(damage);

        ActionDelegateOverride.Invoke(Damaged, damageDefine);
        if (damageDefine.pawn != null) {
            damageDefine.pawn.NotifyRealDealtDamage(damage, damageDefine, this, wasAlreadyDead);
        }

        return true;
    }

    /// <summary>
    /// Subtracts from health through the setter, so negative damage heals, and the result is
    /// clamped to 0..maxHealth. With _healthLossBufferTime set, repeat hits inside the window are
    /// softened: with penalty 0.5 and a largest hit of 30 so far, a new hit of 20 gives Lerp(20, 0,
    /// 0.5) = 10.
    /// </summary>
    public void ApplyDirectDamage(float damage) {
        if (_healthLossBufferTime > 0 && damage > 0) {
            if (Time.time - _lastHealthLossBufferTime > _healthLossBufferTime) {
                _lastHealthLossBufferTime = Time.time;
                _healthLossBufferDamage = 0;
            }
            var tmpDamage = Mathf.Max(0, damage - _healthLossBufferDamage);
            _healthLossBufferDamage = Mathf.Max(_healthLossBufferDamage, damage);
            damage = Mathf.Lerp(damage, tmpDamage, _damageBufferPenalty);
        }

        health = Mathf.Clamp(_health - damage, 0, maxHealth);
    }

	/// <summary>
	/// Returns a factor that already includes value, and may add CRITICAL to type. Example with no
	/// variance: value 10 and one matching modifier with base bonus 1.5, bonus 2 and crit
	/// multiplier 3 that crits gives 10 × 1.5 × 2 × 3 = 90.
	/// </summary>
	public float ModifyOutgoingDamage(ref DamageType type, float value)
	{
		float baseMultiplier = value;
		float multiplier = 1f;
		DamageType checkType = type;

        if (_damageVariance > 0) {
            baseMultiplier *= 1f + Mathf.Lerp(-_damageVariance, _damageVariance, UnityEngine.Random.value);
        }

		// checkType keeps the incoming type, so a crit added by one modifier does not force later
		// modifiers to crit.
		foreach(DamageModifier modifier in _damageModifiers.FindAll(p => (p.type & checkType) == p.type)) {
			
			baseMultiplier *= modifier.baseMultiplierBonus;

			multiplier *= modifier.multiplierBonus;

			if ( UnityEngine.Random.value < modifier.critChance || (checkType & DamageType.CRITICAL) != 0) {
				multiplier *= modifier.critMultiplier;
				type = type | DamageType.CRITICAL;
			}
		}

		return baseMultiplier * multiplier;
	}

	public void AddDamageModifier(DamageModifier modifier) {
		_damageModifiers.Add(modifier);
	}

	public void RemoveDamageModifier(DamageModifier modifier) {
		_damageModifiers.Remove(modifier);
	}

	public void AddDamageResistance(DamageResistance resistance){
		_damageResistances.Add(resistance);
	}

	public void RemoveDamageResistance(DamageResistance resistance) {
		_damageResistances.Remove(resistance);
	}

	public override float GetProgress() {
		return _health / maxHealth;
	}

	public override float GetMaxValue() {
		return maxHealth;
	}

	/// <summary>
	/// Invulnerability is cleared first so that the setter's clamp does not hold health up.
	/// </summary>
	public void KillPawn() {
		_isInvulnerable = 0;
		health = 0;
	}

	/// <summary>
	/// Writes _health directly, so no value-change notification is raised and _wasInstaKilled keeps
	/// its value.
	/// </summary>
	public void RestorePawn() {
		_health = _maxHealth;
		if(_shield != null)
			_shield.RestoreShield();
		_isInvulnerable = 0;
	}

    public float health {
        get {
            return _health;
        }
        set {
            var previousHealth = _health;
            // While invulnerable, the lower bound is the current health, so health can rise but
            // not fall. At 40, a write of 10 stays 40 and a write of 70 becomes 70.
            if (_isInvulnerable > 0) {
                _health = Mathf.Clamp(value, _health, maxHealth);
            }
            else {
                _health = Mathf.Clamp(value, 0, maxHealth);
            }
            if (previousHealth != _health) {
                NotifyValueChanged(health - previousHealth, health);
            }

            if (_health > previousHealth) {
                _wasInstaKilled = false;
            }
            // Reported only on the crossing from a positive value to 0, so repeated hits on a dead
            // pawn do not report again.
            if (_health <= 0 && previousHealth > 0) {
                GameUtil.NotifyPawnKilled(this);
            }
        }
    }

    /// <summary>
    /// Setting a lower max does not reduce current health until the next health write clamps it.
    /// </summary>
    public float maxHealth {
        get {
            return _maxHealth;
        }
        set {
            if (value != _maxHealth) {
                _maxHealth = value;
                NotifyMaxValueChanged(maxHealth);
            }
        }
    }

	/// <summary>
	/// Uses the shield's GetMaxValue, which RegeneratingShield reports as 0 while its object is
	/// inactive.
	/// </summary>
	public float maxHealthAndShield {
		get { 
			return maxHealth + (_shield ? _shield.GetMaxValue() : 0);
		}
	}

    public float damage {
        get {
            return _damage;
        }
        set {
            _damage = value;
        }
    }

    public bool isInvulnerable {
        get {
            return _isInvulnerable > 0;
        }
        set {
            if (value) {
                _isInvulnerable++;
            }
            else {
                _isInvulnerable = Mathf.Max(_isInvulnerable - 1 , 0);
            }
        }
    }

    public Pawn pawnOwner {
        get {
            return _pawnOwner;
        }
        set {
            _pawnOwner = value;
        }
    }
    public bool canShowOnUI {
        get {
            return _canShowOnUI;
        }
        set {
            _canShowOnUI = value;
        }
    }
    public Transform damageNumberPositionOverride {
        get {
            return _damageNumberPositionOverride;
        }
        set {
            _damageNumberPositionOverride = value;
        }
    }

    public bool wasInstaKilled {
        get {
            return _wasInstaKilled;
        }
        set {
            _wasInstaKilled = value;
        }
    }

    public void AddMustRestoreOnEnable(DestroyBehaviour destroyBehaviour) {
        if (!_mustRestoreOnEnable.Contains(destroyBehaviour)) {
            _mustRestoreOnEnable.Add(destroyBehaviour);
        }
    }
}
