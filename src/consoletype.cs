/// <summary>
/// Platforms are numbered 0 to 7 implicitly; ODDISH is explicitly 9, skipping 8.
/// </summary>
public enum ConsoleType
{
    CONSOLE_ANY,
    CONSOLE_XBOX_ONE,
    CONSOLE_PS4,
    CONSOLE_WII_U,
    CONSOLE_SWITCH,
    CONSOLE_WSA_PC,
    CONSOLE_WSA_XBOX,
    PC,
    ODDISH = 9
}
