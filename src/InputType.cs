/// <summary>
/// Names the input actions and axes as string constants.
/// </summary>
public class InputType
{
	public const string HORIZONTAL = "Horizontal";
	public const string VERTICAL = "Vertical";
	/// <summary>
	/// The ALT_ constants hold the map axis names, not names beginning with Alt.
	/// </summary>
	public const string ALT_HORIZONTAL = "MapHorizontal";
	public const string ALT_VERTICAL = "MapVertical";
	public const string ATTACK = "Attack";
	public const string SMASH_ATTACK = "SmashAttack";
	/// <summary>
	/// Holds the same string as ATTACK, so both constants name one input.
	/// </summary>
	public const string SMASH_ATTACK_CONTROLLER = "Attack";
	public const string RANGED_ATTACK = "RangedAttack";
	public const string JUMP = "Jump";
	public const string DODGE = "Dodge";
	public const string PAUSE = "Pause";
	public const string ACTION_MENU = "ActionMenu";
	public const string BACK_MENU = "BackMenu";
	public const string SPRINT = "Sprint";
	public const string HOOK_SHOT = "HookShot";
	public const string SHOW_MAP = "ShowMap";
	public const string THIRD_EYE = "ThirdEye";
	public const string USE_HEAL_ITEM = "UseHealItem";
	public const string DELETE_GAME = "DeleteGame";
	public const string TRIGGER_FINISHER = "TriggerFinisher";
}
