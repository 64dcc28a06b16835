/// <summary>
/// Voiceover repeat rules: every time, once per run, or once ever.
/// </summary>
public enum VoiceoverPlayRule
{
	PLAY_EVERYTIME,
	PLAY_ONCE_PER_RUN,
	PLAY_ONCE_EVER
}
