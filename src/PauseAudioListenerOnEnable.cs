/*
 * Pauses all audio through AudioListener.pause when enabled, first marking each listed source to
 * ignore the pause; nothing here undoes either setting.
 */
using UnityEngine;
using System.Collections.Generic;

public class PauseAudioListenerOnEnable : MonoBehaviour
{
	[Header("(Optional) Set this list if you want certain audio sources to ignore the pause and keep playing")]
	public List<AudioSource> _ignorePause = new List<AudioSource>();

	void OnEnable()
	{
		for (int i = 0; i < _ignorePause.Count; i++)
		{
			_ignorePause[i].ignoreListenerPause = true;
		}

		AudioListener.pause = true;
	}
}
