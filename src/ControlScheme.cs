/// <summary>
/// Holds the keyboard and gamepad control scheme names as string constants.
/// </summary>
public class ControlScheme
{
	public const string KEYBOARD = "Keyboard";
	public const string GAMEPAD = "Gamepad";
}
