/// <summary>
/// Zone kinds; HIGHGRASS has no value, so it takes 61 after GRASS.
/// </summary>
public enum ZoneType
{
	DEFAULT,
	SNOW = 10,
	ICE = 20,
	LAVA = 30,
	CLOUD = 40,
	LEAF = 50,
	GRASS = 60,
	HIGHGRASS,
	MUD = 70,
	WOOD = 80,
	METAL = 90
}
