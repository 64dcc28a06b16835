/*
 * Steamworks audio playback states; 0 is undefined, then playing, paused and idle.
 */
namespace Steamworks
{
	public enum AudioPlayback_Status
	{
		AudioPlayback_Undefined,
		AudioPlayback_Playing,
		AudioPlayback_Paused,
		AudioPlayback_Idle
	}
}
