/// <summary>
/// Volume slider channels, from MASTER at 0 to VOICEOVERS at 4.
/// </summary>
public enum SoundSlider
{
	MASTER,
	MUSIC,
	SFX,
	AMBIENCE,
	VOICEOVERS
}
