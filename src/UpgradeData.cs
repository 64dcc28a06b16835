/*
 * Stores integer upgrade values keyed by an upgrade category and a string id, in a two-level
 * dictionary that grows on demand. Reading or writing a single value creates any missing entry at
 * 0, while the per-category total only sums entries that already exist.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UpgradeData {
    /// <summary>
    /// The groups use separate numeric ranges: 20s for stat, 40s for mod, 60s and 70s for loot, 80s
    /// for resistance and 100s for special, plus a negative metadata value.
    /// </summary>
    public enum UpgradeType {
        // metadata
        UPGRADE_DESCRIPTION = -100,

        // stat nodes
        UPGRADE_S_HEALTH = 20,
        UPGRADE_S_SHIELD = 21,
        UPGRADE_S_ARMOR = 22,
        UPGRADE_S_DAMAGE = 23,
        UPGRADE_S_LUCK = 24,
        UPGRADE_S_GUN_DAMAGE = 25,

        // mod nodes
        UPGRADE_M_GUN_AMMO = 40,
        UPGRADE_M_ENERGY_BAR = 41,
        UPGRADE_M_HEALTH_GLOBES = 42,
        UPGRADE_M_SHIELD_DOWNTIME = 43,
        UPGRADE_M_SHIELD_REGEN = 44,
        UPGRADE_M_ENERGY_REGEN = 45,
        UPGRADE_M_CRIT_CHANCE = 46,
        UPGRADE_M_CRIT_DAMAGE = 47,
        UPGRADE_M_FINISHER_CHARGES = 48,

        // loot nodes
        UPGRADE_L_PERK_SLOT = 60,
        UPGRADE_L_HEALTH_CONTAINER = 61,
        UPGRADE_L_DESTROY_PROJECTILES = 62,
        UPGRADE_L_GUN_CAN_CRIT = 63,
        UPGRADE_L_TREASURE_MAP = 64,
        UPGRADE_L_HEALTH_MULTIPLIER = 65,
        UPGRADE_L_SHIELD_MULTIPLIER = 66,
        UPGRADE_L_ARMOR_MULTIPLIER = 67,
        UPGRADE_L_DAMAGE_MULTIPLIER = 68,
        UPGRADE_L_LUCK_MULTIPLIER = 69,
        UPGRADE_L_GUN_DAMAGE_MULTIPLIER = 70,
        UPGRADE_L_CRIT_DOUBLE_FINISHER_CHARGE = 71,
        UPGRADE_L_NO_FINISHER_CHARGE_LOSS_ON_DAMAGE = 72,

        // resistance nodes
        UPGRADE_L_RESIST_1_DODGE = 80,
        UPGRADE_L_RESIST_2_COMBOS = 81,
        UPGRADE_L_RESIST_3_CRIT = 82,
        UPGRADE_L_RESIST_4_DOWNSLAM = 83,
        UPGRADE_L_RESIST_5_PERK = 84,
        UPGRADE_L_RESIST_6_TRIPLE_JUMP = 85,
        UPGRADE_L_RESIST_7_IMPROVED_GUN = 86,

        // special nodes
        UPGRADE_SPECIAL_STINGER = 100,
        UPGRADE_SPECIAL_R1_DLC = 101,
        UPGRADE_SPECIAL_R2_DLC = 102,
        UPGRADE_SPECIAL_R3_DLC = 103,
    }

    /// <summary>
    /// The outer key is the category and the inner key is the id, so the same id can appear under
    /// several categories without clashing.
    /// </summary>
    private Dictionary<UpgradeType, Dictionary<string, int>> upgradeValues = new Dictionary<UpgradeType, Dictionary<string, int>>();

    /// <summary>
    /// Reading adds a 0 entry for an unknown type or id, so a lookup grows the dictionary and
    /// returns a value instead of throwing.
    /// </summary>
    public int GetUpgradeValue(UpgradeType type, string id) {
        if (!upgradeValues.ContainsKey(type)) {
            upgradeValues.Add(type, new Dictionary<string, int>());
        }
        if (!upgradeValues[type].ContainsKey(id)) {
            upgradeValues[type].Add(id, 0);
        }
        return upgradeValues[type][id];
    }

    /// <summary>
    /// Sums every id's value for one type without adding entries, and an unknown type gives 0. E.g.
    /// ids a=2 and b=3 give 5.
    /// </summary>
    public int GetAllUpgradeValue(UpgradeType type) {
        int val = 0;
        if (upgradeValues.ContainsKey(type)) {
            foreach (var pair in upgradeValues[type]) {
                val += pair.Value;
            }
        }
        return val;
    }

    /// <summary>
    /// Overwrites the value for an id that already exists. For a new type or id, the entry is
    /// created before the assignment. Any int is stored as given, including negatives.
    /// </summary>
    public void SetUpgradeValue(UpgradeType type, string id, int value) {
        if (!upgradeValues.ContainsKey(type)) {
            upgradeValues.Add(type, new Dictionary<string, int>());
        }
        if (!upgradeValues[type].ContainsKey(id)) {
            upgradeValues[type].Add(id, 0);
        }
        upgradeValues[type][id] = value;
    }
}
