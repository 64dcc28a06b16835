using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays an object's named sound effects.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public float _globalVolume = 1f;

	public static void ClearAudioCaches()
	{
	}

	public void PlaySound(string soundName)
	{
	}

	public void StopLoop(ref string soundName)
	{
	}

	public void ChangeDynamicSound(string requestedSound, List<string> playedSounds)
	{
	}

	public void RemoveDynamicSound(string requestedSound, List<string> playedSounds)
	{
	}
}
