/// <summary>
/// EASY is -1, so NORMAL is the zero default and each step adds one.
/// </summary>
public enum Difficulty
{
    EASY   = -1,
    NORMAL = 0,
    HARD   = 1,
    INSANE = 2,
}
