/// <summary>
/// Holds the start menu level name as a string constant.
/// </summary>
public class GameLevel
{
	public const string START_MENU = "StartMenu";
}
