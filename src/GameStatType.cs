/*
 * Enumerates game statistic categories, leaving a numeric gap before GAME_PROGRESS at 10.
 */
using UnityEngine;

public enum GameStatType
{
	NONE = 0,
	ABILITIES = 1,
	CORRUPTION = 2,
	RESIST = 3,
	MINI_BOSSES = 4,
	CURRENCY_1 = 5,
	CURRENCY_2 = 6,
	PERKS = 7,

	GAME_PROGRESS = 10,
};
