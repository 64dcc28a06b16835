/// <summary>
/// Surface kinds, with DEFAULT as the zero value.
/// </summary>
public enum FloorType
{
    DEFAULT = 0,
    EARTH_COLLISION = 1,
    GRASS_COLLISION = 2,
    MARBLE_COLLISION = 3,
    METAL_COLLISION = 4,
    ROCK_COLLISION = 5,
    ENERGY_COLLISION = 6,
    METAL_ELEVATOR_COLLISION = 8,
    /// <summary>
    /// Listed last, but it holds 7, below METAL_ELEVATOR_COLLISION's 8.
    /// </summary>
    OTHER = 7
}
