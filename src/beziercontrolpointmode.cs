/// <summary>
/// Three control point modes, implicitly 0 to 2, with Free as default.
/// </summary>
public enum BezierControlPointMode
{
    Free,
    Aligned,
    Mirrored,
}
