/// <summary>
/// Groups game-wide tuning values, feature switches and platform identifiers as constants.
/// </summary>
public class GameConst
{
	/// <summary>
	/// These bool switches are const, so the compiler resolves any branch on them and may warn that
	/// the other branch is unreachable.
	/// </summary>
	public const bool ENABLE_DLC = true;
	public const bool ENABLE_MAILING_LIST = true;
	public const float VERY_SMALL_VALUE = 0.1f;
	public const float GLOBAL_SOUND_COOLDOWN = 0.05f;
	public const float SOUND_LOOP_FADE_RATE = 2.5f;
	/// <summary>
	/// Const values are copied into the code that reads them, so changing one needs that code
	/// rebuilt.
	/// </summary>
	public const int USED_BINDING_VERSION = 2;
	public const int USED_SAVE_OPTIONS_VERSION = 2;
	public const float WORLD_GRAVITY = 34f;
	public const float DIRECTIONAL_ATTACK_TOLERANCE = 0.2f;
	public const float FINISHER_DELAY_TOLERANCE = 0.2f;
	public const float SLAM_DELAY_TOLERANCE = 0.095f;
	public const float SLAM_ZERO_REQUIRMENT = 0.11f;
	public const float SLAM_NO_ATTACK_REQUIRMENT = 0.15f;
	public const float COMBO_PREEMPTIVE_TIME = 0.2f;
	public const float FINISHER_PREEMPTIVE_TIME = 0.1f;
	public const bool GENERATION_STREAMING = false;
	/// <summary>
	/// MIN stays below MAX as given, 10 against 30.
	/// </summary>
	public const float MIN_VOLUME_DISTANCE = 10f;
	public const float MAX_VOLUME_DISTANCE = 30f;
	public const int NB_FRAGMENT_PER_ELDER_SHARD = 3;
	public const float LATE_JUMP_TOLERANCE = 0.15f;
	public const float GUN_CRIT_DAMAGE_MULTIPLIER = 0.5f;
	public const float LOADING_MUSIC_CROSSFADE_TIME = 10f;
	/// <summary>
	/// Each difficulty has one ESHE and one HORDE modifier: above 1 for hard and insane, below 1
	/// for easy.
	/// </summary>
	public const float HARD_DIFFICULTY_ESHE_MODIFIER = 1.3f;
	public const float HARD_DIFFICULTY_HORDE_MODIFIER = 1.8f;
	public const float INSANE_DIFFICULTY_ESHE_MODIFIER = 1.8f;
	public const float INSANE_DIFFICULTY_HORDE_MODIFIER = 4f;
	public const float EASY_DIFFICULTY_ESHE_MODIFIER = 0.75f;
	public const float EASY_DIFFICULTY_HORDE_MODIFIER = 0.7f;
	public const float EASY_OBSTACLE_ESHE_MODIFIER = 0.5f;
	public const float EASY_EVENT_TIME_ESHE_MODIFIER = 0.75f;
	public const float ADDITIONAL_PLAYER_AUTO_TELEPORT_DISTANCE = 70f;
	public const float ADDITIONAL_PLAYER_DAMAGE_MODIFIER = 0.7f;
	public const bool USE_OBJECT_CULLING = true;
	public const string MICROSOFT_SCID = "00000000-0000-0000-0000-000000000000";
	public const uint MICROSOFT_TITLE_ID = 0u;
	public const string MICROSOFT_TITLE_ID_HEXA = "00000000";
	/// <summary>
	/// The escaped backslash makes this a Windows-style relative path.
	/// </summary>
	public const string ASSET_BUNDLE_PATH = "AssetBundles\\StandaloneWindows";
}
