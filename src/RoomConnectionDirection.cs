/// <summary>
/// Four connection sides; 0 is CONNECTION_INVALID, so default values are invalid.
/// </summary>
public enum RoomConnectionDirection
{
	CONNECTION_INVALID,
	CONNECTION_UP,
	CONNECTION_DOWN,
	CONNECTION_RIGHT,
	CONNECTION_LEFT
}
