/// <summary>
/// Identifies monster kinds by explicit numeric codes; tier variants sit just above their base
/// code, as R1_SPIDER 90, R1_SPIDER_T2 95, R1_SPIDER_T3 97, and R3_JELLYFISH_T2 takes 88 implicitly
/// after R3_JELLYFISH. Elite kinds use their own higher codes. An unset field is 0, which is
/// ESCHATON_COMMON, not NO_MONSTER_TYPE at -100.
/// </summary>
public enum MonsterType
{
	NO_MONSTER_TYPE = -100,
	ESCHATON_COMMON = 0,
	ESCHATON_COMMON_T2 = 5,
	ESCHATON_COMMON_T3 = 7,
	ESCHATON_FLYING = 10,
	ESCHATON_FLYING_T2 = 15,
	ESCHATON_FLYING_T3 = 17,
	ESCHATON_TELEPORTER = 20,
	ESCHATON_TELEPORTER_T2 = 25,
	ESCHATON_TELEPORTER_T3 = 26,
	ESCHATON_MAGE = 27,
	ESCHATON_MAGE_T2 = 29,
	ESCHATON_MAGE_MINIBOSS = 55,
	ELITE_ESCHATON_COMMON = 30,
	ELITE_ESCHATON_FLYING = 40,
	ELITE_ESCHATON_TELEPORTER = 50,
	R3_FLYING_SOLDIER = 60,
	R3_FLYING_SOLDIER_T2 = 65,
	R3_STICKY_MONSTER = 70,
	R3_STICKY_MONSTER_T2 = 75,
	R3_CACTUS = 80,
	R3_CACTUS_T2 = 85,
	R3_JELLYFISH = 87,
	R3_JELLYFISH_T2,
	R3_ELITE_FLYING_SOLDIER = 180,
	R3_ELITE_STICKY_MONSTER = 190,
	R3_ELITE_CACTUS = 200,
	R3_ELITE_JELLYFISH = 205,
	R1_SPIDER = 90,
	R1_SPIDER_T2 = 95,
	R1_SPIDER_T3 = 97,
	R1_SAND_SHARK = 100,
	R1_SAND_SHARK_T2 = 105,
	R1_SAND_SHARK_T3 = 107,
	R1_SNIPER = 110,
	R1_SNIPER_T2 = 115,
	R1_SNIPER_T3 = 117,
	R1_HULK = 120,
	R1_HULK_T2 = 125,
	R1_HULK_T3 = 127,
	R1_HOMING_MINE = 130,
	R1_HOMING_MINE_T2 = 132,
	R1_HOMING_MINE_T3 = 133,
	R1_ELITE_SAND_SHARK = 150,
	R1_ELITE_SNIPER = 160,
	R1_ELITE_HULK = 170
}
