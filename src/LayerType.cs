/// <summary>
/// Names layer numbers from 0 to 31, the range Unity allows, with UNDEFINED at -1; members are
/// declared out of numeric order, so declaration order does not sort by value.
/// </summary>
public enum LayerType
{
	UNDEFINED = -1,
	DEFAULT,
	NO_COLLISION = 2,
	PLAYER = 8,
	PLAYER_ATTACK = 17,
	COLLIDE_PLAYER_ONLY = 13,
	COLLIDE_PLAYER_ATTACK_ONLY = 18,
	MONSTER = 9,
	LEVEL_BOUND = 10,
	ENVIRONMENT = 15,
	PASSTHROUGH = 12,
	COLLIDE_ENVRIONMENT_ONLY = 14,
	COLLIDE_PASSTHROUGH_ONLY = 11,
	COLLIDE_LEVEL_BOUND_ONLY = 16,
	HOOK_SHOT = 20,
	COLLIDE_HOOK_SHOT_ONLY = 21,
	COLLECTIBLE = 22,
	MAGNET = 23,
	SAND_SHARK_SPAWN_ZONE = 24,
	ETHEREAL = 25,
	SPECIAL = 26,
	MAP = 19,
	PLAYER_BLOCKER = 29,
	COLLIDE_LEVELBOUND_AND_PLAYER_BLOCKER = 30,
	COLLIDE_ENVIRONMENT_AND_PLAYER_BLOCKER = 31
}
