/// <summary>
/// Which flavor text a skill-tree node shows: its plain one, or the one for the corrupted
/// (embraced) or resisted version. Values are serialized and also read as numbers in flavor keys.
/// </summary>
public enum FlavorType
{
	NONE = 0,
	EMBRACE = 1,
	RESIST = 2,
}
