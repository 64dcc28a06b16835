/*
 * Turns saved upgrade ranks into gameplay numbers and pushes them into the player pawn and the
 * game managers. Awake indexes the serialized defines by type and by category, and GetUpgradeValue
 * and GetUpgradeCost combine those defines with ranks read from the current save.
 * ApplyUpgradeStateToGame removes the modifiers it added on its previous call and rebuilds them
 * from current values with difficulty and player-count scaling. It then updates the flags and
 * managers and raises OnUpgradeChanged, and it runs again whenever the player count changes.
 * GetUpgradeEffectStatus gives current and next-rank numbers for display using similar formulas.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeManager : MonoBehaviour {
	
	public float _globalCostIncreasePerUpgrade = 10.0f;
	
	[System.Serializable]
	public class UpgradeDefine {
		public UpgradeData.UpgradeType type;
		public UpgradeCategory category;
		public string nodeLocKeyPrefix;
		public Color upgradeColor;
		
		[HideInInspector]
		public float flatBonus;
		
		public float baseValue = 100.0f;
		public float valuePerRank = 10.0f;
		
		[HideInInspector]
		public float modifier = 1.0f;
	}
	
	[SerializeField]
	private List<UpgradeDefine> _upgradeDefines = new List<UpgradeDefine>();
	
	[System.Serializable]
	public class CategoryDefine {
		public UpgradeCategory category;
		public float baseCost = 50.0f;
		public float inflation = 10.0f;
	}
	
	[SerializeField]
	private List<CategoryDefine> _upgradeCategories = new List<CategoryDefine>();
	
	/// <summary>
	/// Filled once in Awake; a duplicate type in _upgradeDefines makes Dictionary.Add throw there.
	/// </summary>
	private Dictionary<UpgradeData.UpgradeType, UpgradeDefine> _upgradeHashTable = new Dictionary<UpgradeData.UpgradeType, UpgradeDefine>();
	/// <summary>
	/// Maps each category to its member types in _upgradeDefines order; GetUpgradeCost sums ranks
	/// over these lists.
	/// </summary>
	private Dictionary<UpgradeCategory, List<UpgradeData.UpgradeType>> _categoryHashTable = new Dictionary<UpgradeCategory, List<UpgradeData.UpgradeType>>();
	
	/// <summary>
	/// These hold exactly the objects given to the pawn by the last ApplyUpgradeStateToGame, so the
	/// next call can remove them and modifiers do not pile up across calls.
	/// </summary>
	private List<Pawn.DamageModifier> _appliedDamageModifiers = new List<Pawn.DamageModifier>();
	private List<Pawn.DamageResistance> _appliedDamageResistances = new List<Pawn.DamageResistance>();
	private List<Pawn.DamageResistance> _appliedHealthOnlyResistances = new List<Pawn.DamageResistance>();
	
	/// <summary>
	/// Scales every GetUpgradeCost result before rounding.
	/// </summary>
	private float _costMultiplier = 1.0f;
	
	public float costMultiplier {
		get {
			return _costMultiplier;
		}
		set {
			_costMultiplier = value;
		}
	}
	
	/// <summary>
	/// Raised at the end of ApplyUpgradeStateToGame, after all player and manager values have been
	/// updated.
	/// </summary>
	public ActionDelegate<System.Action> OnUpgradeChanged = new ActionDelegate<System.Action>();
	
	private void Awake() {
		
		foreach (UpgradeDefine def in _upgradeDefines) {
			_upgradeHashTable.Add(def.type, def);
			
			if (!_categoryHashTable.ContainsKey(def.category)) {
				_categoryHashTable.Add(def.category, new List<UpgradeData.UpgradeType>());
			}
			_categoryHashTable[def.category].Add(def.type);
		}
		
		// update our upgrade state by player count at start of level
		GameUtil.NumberPlayerChanged += NumberPlayersChanged;
	}
	
	/// <summary>
	/// Unsubscribes from the static player-count event that Awake subscribed to, so a destroyed
	/// manager is not called back.
	/// </summary>
	private void OnDestroy() {
		GameUtil.NumberPlayerChanged -= NumberPlayersChanged;
	}
	
	private void NumberPlayersChanged(int nbPlayers) {
		// Keeps current ammo and healing items while stats are rescaled for the new player count.
		ApplyUpgradeStateToGame(true);
	}

	public float GetUpgradeValue(UpgradeData.UpgradeType type) {
		// The rank comes from the save's GetAllUpgradeValue for the whole type, not from a single
		// node id.
		int rank = SaveManager.GetInstance().currentSaveGame.upgradeSystem.GetAllUpgradeValue(type);
		
		if (_upgradeHashTable.ContainsKey(type)) {
			float value = (_upgradeHashTable[type].baseValue + _upgradeHashTable[type].valuePerRank * rank) * _upgradeHashTable[type].modifier + _upgradeHashTable[type].flatBonus;
			return value;
		}
		// A type without a define counts as 0, which the flag checks in ApplyUpgradeStateToGame
		// read as not owned.
		return 0f;
	}
	
	public float GetNextUpgradeValue(UpgradeData.UpgradeType type) {
		// Adds one unscaled valuePerRank to the current value; the type needs a define, because
		// GetUpgradeDefine returns null otherwise.
		return GetUpgradeValue(type) + GameUtil.UpgradeManager.GetUpgradeDefine(type).valuePerRank;
	}
	
	public UpgradeDefine GetUpgradeDefine(UpgradeData.UpgradeType type) {
		if (_upgradeHashTable.ContainsKey(type)) {
			return _upgradeHashTable[type];
		}
		// The fallback scans the serialized list, which still answers before Awake has filled the
		// table, for example from an editor OnValidate; it returns null when nothing matches.
		return _upgradeDefines.Find(p => p.type == type);
	}
	
	/// <summary>
	/// Ranks are stored per type and per id, so two nodes of the same type keep separate ranks.
	/// </summary>
	public int GetUpgradeRank(UpgradeData.UpgradeType type, string id) {
		return SaveManager.GetInstance().currentSaveGame.upgradeSystem.GetUpgradeValue(type, id);
	}
	
	public void SetUpgradeRank(UpgradeData.UpgradeType type, string id, int newRank) {
		SaveManager.GetInstance().currentSaveGame.upgradeSystem.SetUpgradeValue(type, id, newRank);
	}
	
	public int GetUpgradeCost(UpgradeData.UpgradeType type) {
		
		UpgradeData upgradeSystem = SaveManager.GetInstance().currentSaveGame.upgradeSystem;
		
		// The type must have a define and its category a CategoryDefine; otherwise the indexer
		// throws or categoryDefine is null.
		var categoryDefine = _upgradeCategories.Find(p => p.category == _upgradeHashTable[type].category);
		
		int totalRank = 0;
		foreach (var upgradeType in _categoryHashTable[categoryDefine.category]) {
			totalRank += upgradeSystem.GetAllUpgradeValue(upgradeType);
		}
		// Example: baseCost 50, inflation 10, three ranks bought across the category and
		// costMultiplier 1 give round(50 + 30) = 80.
		return Mathf.RoundToInt((categoryDefine.baseCost + categoryDefine.inflation * totalRank) * costMultiplier);
	}

	/// <summary>
	/// With preservePlayerState true, ammo, heal value and heal-item counts are left alone; with
	/// false they are also reset and refilled.
	/// </summary>
	public void ApplyUpgradeStateToGame(bool preservePlayerState = true) {
		float difficultyMultiplier = 1.0f;
		// 0.7 for each extra player: one extra gives 0.7, three give 0.343. It only scales the
		// melee multiplierBonus below.
		float multiplayerDifficultyMultiplier = Mathf.Pow(0.7f, GameUtil.nbAdditionalPlayer);

		// 1.0 solo and 0.7 with one to three extra players; any other count keeps 1.0. It scales
		// max shield and the health-only resistance.
		float damageMultiplayerMultiplier = 1.0f;
		// slash damage that applies to each client, condensed for readability
		switch (GameUtil.nbAdditionalPlayer) {
			case 0:
				damageMultiplayerMultiplier = 1.0f;
				break;
			case 1:
				damageMultiplayerMultiplier = 0.70f;
				break;
			case 2:
				damageMultiplayerMultiplier = 0.70f;
				break;
			case 3:
				damageMultiplayerMultiplier = 0.70f;
				break;
		}
		
		// increase health loss buffer time only if we're in multiplayer
		if (GameUtil.nbAdditionalPlayer > 0) {
			// Multiplayer gets a 0.2 second health loss buffer; solo gets none.
			GameUtil.PlayerPawn._healthLossBufferTime = 0.2f;
		} else {
			GameUtil.PlayerPawn._healthLossBufferTime = 0f;
		}
		
		// Other difficulties keep 1.0. The value divides damage and luck, and multiplies
		// incoming-damage resistance.
		if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.HARD) {
			difficultyMultiplier = 1.3f;
		} else if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.INSANE) {
			difficultyMultiplier = 1.8f;
		} else if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.EASY) {
			difficultyMultiplier = 0.75f;
		}
		
		float oldMax = GameUtil.PlayerPawn.maxHealth;
		GameUtil.PlayerPawn.maxHealth = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_HEALTH) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_HEALTH_MULTIPLIER);
		// The ratio of new max to old max keeps current health at the same fraction: old max 100
		// at 50 health with a new max of 150 gives 75.
		float healthMax = GameUtil.PlayerPawn.maxHealth / oldMax;
		GameUtil.PlayerPawn.health *= healthMax;
		// The explicit cast requires the pawn's shield to be a RegeneratingShield, otherwise it
		// throws InvalidCastException.
		RegeneratingShield playerShield = (RegeneratingShield)GameUtil.PlayerPawn._shield;
		
		playerShield.maxShieldValue = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_SHIELD) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_SHIELD_MULTIPLIER) * damageMultiplayerMultiplier;
		playerShield.shieldRegenRate = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_SHIELD_REGEN);
		playerShield.shieldRegenTime = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_SHIELD_DOWNTIME);
		
		// The previous call's modifiers are removed before new ones are added; without this, each
		// call would add another copy.
		foreach (Pawn.DamageModifier mod in _appliedDamageModifiers) {
			GameUtil.PlayerPawn.RemoveDamageModifier(mod);
		}
		_appliedDamageModifiers.Clear();
		
		Pawn.DamageModifier meleeWeaponMod = new Pawn.DamageModifier();
		meleeWeaponMod.type = DamageType.RED_MELEE_ATTACK;
		meleeWeaponMod.baseMultiplierBonus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_DAMAGE_MULTIPLIER);
		// The upgrade value is a percentage: small damage 100 with one extra player on HARD gives
		// 1.0 × 0.7 / 1.3 ≈ 0.54.
		meleeWeaponMod.multiplierBonus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_DAMAGE) * 0.01f * multiplayerDifficultyMultiplier / difficultyMultiplier;
		
		// Crit values are also read as percentages, so 25 becomes 0.25.
		meleeWeaponMod.critChance = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_CRIT_CHANCE) * 0.01f;
		meleeWeaponMod.critMultiplier = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_CRIT_DAMAGE) * 0.01f;
		_appliedDamageModifiers.Add(meleeWeaponMod);
		GameUtil.PlayerPawn.AddDamageModifier(meleeWeaponMod);
		
		Pawn.DamageModifier rangedWeaponMod = new Pawn.DamageModifier();
		rangedWeaponMod.type = DamageType.RED_RANGE_ATTACK;
		rangedWeaponMod.baseMultiplierBonus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_GUN_DAMAGE_MULTIPLIER);
		// Unlike melee, the gun bonus has no multiplayer factor and is only divided by difficulty.
		rangedWeaponMod.multiplierBonus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_GUN_DAMAGE) * 0.01f / difficultyMultiplier;
		
		bool canCritWithGun = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_GUN_CAN_CRIT) > 0.0f;
		rangedWeaponMod.critChance = canCritWithGun ? meleeWeaponMod.critChance : 0.0f;
		// With the gun crit upgrade, crit chance matches melee and the multiplier sits halfway
		// above 0.5, so a melee value of 1.5 gives 1.25; without the upgrade both are 0.
		rangedWeaponMod.critMultiplier = canCritWithGun ? 0.5f + meleeWeaponMod.critMultiplier * 0.5f : 0.0f;
		
		_appliedDamageModifiers.Add(rangedWeaponMod);
		GameUtil.PlayerPawn.AddDamageModifier(rangedWeaponMod);
		
		GameUtil.EnergyManager.maxEnergy = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_ENERGY_BAR);
		GameUtil.EnergyManager._energyRegenRate = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_ENERGY_REGEN);
		
		foreach (Pawn.DamageResistance resist in _appliedDamageResistances) {
			GameUtil.PlayerPawn.RemoveDamageResistance(resist);
		}
		_appliedDamageResistances.Clear();
		
		Pawn.DamageResistance resistChanceDamageResist = new Pawn.DamageResistance();
		resistChanceDamageResist.type = (DamageType)408;
		// Each combined armor point multiplies resistance by 0.98: armor 10 at multiplier 1 gives
		// 0.98^10 ≈ 0.82 at difficulty 1.0, and about 1.06 on HARD.
		resistChanceDamageResist.resistance = difficultyMultiplier * Mathf.Pow(0.98f, GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_ARMOR) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_ARMOR_MULTIPLIER));
		_appliedDamageResistances.Add(resistChanceDamageResist);
		GameUtil.PlayerPawn.AddDamageResistance(resistChanceDamageResist);
		
		// immediately remove the last damage multiple reduction
		foreach (Pawn.DamageResistance resist in _appliedHealthOnlyResistances) {
			// These resistances live in the pawn's health-only list rather than going through
			// AddDamageResistance, so they are removed from that list directly.
			GameUtil.PlayerPawn._healthOnlyDamageResistance.Remove(resist);
		}
		_appliedHealthOnlyResistances.Clear();
		
		// armor won't reduce healths as much
		Pawn.DamageResistance resistMultipleMultiDamageResist = new Pawn.DamageResistance();
		resistMultipleMultiDamageResist.type = DamageType.PERCENTAGE_DAMAGE; // percentage damage goes straight to health
		// One extra player on EASY gives 0.7 × 0.5 = 0.35; solo on any other difficulty gives 1.0.
		resistMultipleMultiDamageResist.resistance = damageMultiplayerMultiplier;
		if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.EASY) {
			resistMultipleMultiDamageResist.resistance *= 0.5f;
		}
		_appliedHealthOnlyResistances.Add(resistMultipleMultiDamageResist);
		GameUtil.PlayerPawn._healthOnlyDamageResistance.Add(resistMultipleMultiDamageResist);
		
		// Each flag mirrors whether its upgrade value is positive, so every call both sets flags
		// for owned upgrades and clears flags for upgrades no longer owned.
		if (GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_TREASURE_MAP) > 0.0f) {
			SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.TREASURE_MAP_ACTIVE, false);
		} else {
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.TREASURE_MAP_ACTIVE, false);
		}
		
		// enable the right number of ability flags
		if (GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_1_DODGE) > 0.0f) {
			SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_ROLL, false);
		} else {
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_ROLL, false);
		}
		if (GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_2_COMBOS) > 0.0f) {
			SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_ATTACK, false);
		} else {
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_ATTACK, false);
		}
		if (GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_3_CRIT) > 0.0f) {
			SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_CRIT, false);
		} else {
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_CRIT, false);
		}
		if (GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_4_DOWNSLAM) > 0.0f) {
			SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_SLAM, false);
		} else {
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_SLAM, false);
		}
		if (GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_6_TRIPLE_JUMP) > 0.0f) {
			SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_JUMP, false);
		} else {
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_JUMP, false);
		}
		if (GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_7_IMPROVED_GUN) > 0.0f) {
			SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_GUN, false);
		} else {
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_GUN, false);
		}
		
		if (!preservePlayerState) {
			// Base ammo is truncated to an int from the upgrade value, then current ammo is
			// refilled to maxAmmo.
			GameUtil.GunManager.baseAmmo = (int)GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_GUN_AMMO);
			GameUtil.GunManager.ammo = GameUtil.GunManager.maxAmmo;
		}
		
		// Luck is a percentage divided by difficulty: luck 100, multiplier 1 and INSANE give 0.01
		// × 100 / 1.8 ≈ 0.56.
		GameUtil.CurrencyManager.globalValueModifier = 0.01f * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_LUCK) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_LUCK_MULTIPLIER) / difficultyMultiplier;
		
		if (!preservePlayerState) {
			GameUtil.HealingManager.healValue = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_HEALTH_GLOBES);
			GameUtil.HealingManager.maxHealItem = (int)GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_HEALTH_CONTAINER);
			// Assigned after maxHealItem so the refill uses the new maximum.
			GameUtil.HealingManager.nbHealItem = GameUtil.HealingManager.maxHealItem;
		}
		
		ActionDelegateOverride.Invoke(OnUpgradeChanged);
	}

	/// <summary>
	/// Both out values are set on every path. Health, armor, damage, gun damage, shield and luck
	/// each pair a small and a large upgrade, and the partner's current value is multiplied by this
	/// type's current or next value. Only HARD and INSANE change difficultyMultiplier here; EASY
	/// stays at 1.0.
	/// </summary>
	public void GetUpgradeEffectStatus(UpgradeData.UpgradeType type, out float currentStatus, out float upgradedStatus) {
		float difficultyMultiplier = 1.0f;
		if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.HARD) {
			difficultyMultiplier = 1.3f;
		} else if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.INSANE) {
			difficultyMultiplier = 1.8f;
		}
		switch (type) {
		case UpgradeData.UpgradeType.UPGRADE_S_HEALTH:
			currentStatus = GetUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_HEALTH_MULTIPLIER);
			upgradedStatus = GetNextUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_HEALTH_MULTIPLIER);
			break;
		case UpgradeData.UpgradeType.UPGRADE_L_HEALTH_MULTIPLIER:
			currentStatus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_HEALTH) * GetUpgradeValue(type);
			upgradedStatus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_HEALTH) * GetNextUpgradeValue(type);
			break;
		case UpgradeData.UpgradeType.UPGRADE_S_ARMOR:
			currentStatus = GetUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_ARMOR_MULTIPLIER);
			upgradedStatus = GetNextUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_ARMOR_MULTIPLIER);
			break;
		case UpgradeData.UpgradeType.UPGRADE_L_ARMOR_MULTIPLIER:
			currentStatus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_ARMOR) * GetUpgradeValue(type);
			upgradedStatus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_ARMOR) * GetNextUpgradeValue(type);
			break;
		case UpgradeData.UpgradeType.UPGRADE_S_DAMAGE:
			// The display scale is 0.1 × small × large / difficulty, with no player-count factor.
			currentStatus = 0.1f * GetUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_DAMAGE_MULTIPLIER) / difficultyMultiplier;
			upgradedStatus = 0.1f * GetNextUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_DAMAGE_MULTIPLIER) / difficultyMultiplier;
			break;
		case UpgradeData.UpgradeType.UPGRADE_L_DAMAGE_MULTIPLIER:
			currentStatus = 0.1f * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_DAMAGE) * GetUpgradeValue(type) / difficultyMultiplier;
			upgradedStatus = 0.1f * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_DAMAGE) * GetNextUpgradeValue(type) / difficultyMultiplier;
			break;
		case UpgradeData.UpgradeType.UPGRADE_S_GUN_DAMAGE:
			// 1.5 times when the improved gun upgrade has a positive value.
			float ratio = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_7_IMPROVED_GUN) > 0.0f ? 1.5f : 1.0f;
			currentStatus = ratio * GetUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_GUN_DAMAGE_MULTIPLIER) / difficultyMultiplier;
			upgradedStatus = ratio * GetNextUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_GUN_DAMAGE_MULTIPLIER) / difficultyMultiplier;
			break;
		case UpgradeData.UpgradeType.UPGRADE_L_GUN_DAMAGE_MULTIPLIER:
			float ratio2 = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_7_IMPROVED_GUN) > 0.0f ? 1.5f : 1.0f;
			currentStatus = ratio2 * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_GUN_DAMAGE) * GetUpgradeValue(type) / difficultyMultiplier;
			upgradedStatus = ratio2 * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_GUN_DAMAGE) * GetNextUpgradeValue(type) / difficultyMultiplier;
			break;
		case UpgradeData.UpgradeType.UPGRADE_S_SHIELD:
			currentStatus = GetUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_SHIELD_MULTIPLIER);
			upgradedStatus = GetNextUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_SHIELD_MULTIPLIER);
			break;
		case UpgradeData.UpgradeType.UPGRADE_L_SHIELD_MULTIPLIER:
			currentStatus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_SHIELD) * GetUpgradeValue(type);
			upgradedStatus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_SHIELD) * GetNextUpgradeValue(type);
			break;
		case UpgradeData.UpgradeType.UPGRADE_S_LUCK:
			currentStatus = GetUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_LUCK_MULTIPLIER) / difficultyMultiplier;
			upgradedStatus = GetNextUpgradeValue(type) * GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_LUCK_MULTIPLIER) / difficultyMultiplier;
			break;
		case UpgradeData.UpgradeType.UPGRADE_L_LUCK_MULTIPLIER:
			currentStatus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_LUCK) * GetUpgradeValue(type) / difficultyMultiplier;
			upgradedStatus = GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_LUCK) * GetNextUpgradeValue(type) / difficultyMultiplier;
			break; 
		default:
			// Other types show their own value and the value one valuePerRank higher.
			currentStatus = GetUpgradeValue(type);
			upgradedStatus = GetNextUpgradeValue(type);
			break;
		}
	}
}
