/// <summary>
/// Holds the sorting layer names as string constants.
/// </summary>
public class SortingLayer
{
	public const string BACKGROUND = "Background";
	public const string DEFAULT = "Default";
	public const string FOREGROUND_GAMEPLAY = "Foreground_Gameplay";
	/// <summary>
	/// The string ends in Floors, plural, unlike the constant's name.
	/// </summary>
	public const string MIDGROUND_FLOOR = "Midground_Floors";
	public const string UNDER_SHADOW_FAR = "UnderShadow_Far";
	public const string UNDER_SHADOW_MID = "UnderShadow_Mid";
	public const string UNDER_SHADOW_FRONT = "UnderShadow_Front";
	public const string FOREGROUND_BACK = "Foreground_Back";
}
