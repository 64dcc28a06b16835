/// <summary>
/// Two buff kinds; BUFF_TYPE_VALKYRIE holds 0, the enum's default value.
/// </summary>
public enum BuffType
{
    BUFF_TYPE_VALKYRIE = 0,
    BUFF_TYPE_ESCHATON = 10
}
