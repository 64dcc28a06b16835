// Flag values that can be combined into multiple types
[System.Serializable]
public enum DamageType
{
    /// <summary>
    /// Zero sets no bit, so masking any value with STANDARD yields zero.
    /// </summary>
    STANDARD = 0,           // Basic types
    KNOCKBACK = 1,
    POISON = 2,
    DODGEABLE = 4,
    /// <summary>
    /// Bits 8 and 16 have no basic name; only the combinations below use them.
    /// </summary>
    CRITICAL = 32,
    WALL_BREAKING = 64,
    PHYSICAL = 128,
    MAGIC = 256,
    BYPASS_SHIELD = 512,
    PERCENTAGE_DAMAGE = 1024,
    IGNORE_SWITCH = 2048,
    GONG_BOSS = 4096,
    FINISHER = 8192,

    // Common combinations
    RED_ALL_DAMAGE_TYPES = 24,
    RED_MELEE_ATTACK = 12,
    RED_RANGE_ATTACK = 20,
    RED_SMASH_ATTACK = 76,
    RED_IGNORE_SWITCH_MELEE = 2060,
    /// <summary>
    /// For example, 10252 = FINISHER 8192 + IGNORE_SWITCH 2048 + 8 + DODGEABLE 4.
    /// </summary>
    RED_FINISHER_ATTACK = 10252,

    // Old style red damage
    OLD_RED_MELEE_ATTACK = 8,
    OLD_RED_RANGE_ATTACK = 16,
    OLD_RED_SMASH_ATTACK = 72,

    PHYSICAL_DODGEABLE = 132,
    MAGIC_DODGEABLE = 260,
    PURE_DODGEABLE = 516,
    PHYSICAL_AND_MAGIC = 384,
    PERCENTAGE_DAMAGE_DODGEABLE = 1028,
    BYPASS_SHIELD_PERCENTAGE_DAMAGE = 1536,
    KNOCKBACK_DODGEABLE = 5,
    BOSS_PHYSICAL_DODGEABLE = 4228,
    /// <summary>
    /// Sets all sixteen low bits.
    /// </summary>
    EVERYTHING = 65535
};
