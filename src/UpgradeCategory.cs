/// <summary>
/// Upgrade node categories; SMALL_NODE is 0 and so the default value.
/// </summary>
public enum UpgradeCategory
{
	SMALL_NODE,
	MEDIUM_NODE = 5,
	LARGE_NODE = 10,
	PERK_NODE = 20,
	CORRUPETD_NODE = 30
}
