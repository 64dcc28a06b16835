/// <summary>
/// Unvalued members count up: ROOM_BACKER_SHRINE 16, ROOM_GONG_KEY 17, ROOM_GONG_VAULT 18,
/// ROOM_INVISIBLE_ON_MAP 41.
/// </summary>
public enum SpecialRoomType
{
	ROOM_ARENA = 10,
	ROOM_TREASURE = 15,
	ROOM_BACKER_SHRINE,
	ROOM_GONG_KEY,
	ROOM_GONG_VAULT,
	ROOM_PLATFORMING = 20,
	ROOM_LOG = 30,
	ROOM_INVISIBLE = 40,
	ROOM_INVISIBLE_ON_MAP,
	ROOM_NEVER_DISABLED = 50,
	ROOM_FARTHER_DESPAWN = 60
}
