/// <summary>
/// Marker visibility modes; OFF is 0, so an unset field means off.
/// </summary>
public enum MarkerState
{
	OFF,
	BOSS_ONLY,
	ALWAYS_ON
}
