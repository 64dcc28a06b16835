/*
 * When enabled, activates the listed tracks' GameObjects or stops the tracks on their own layers,
 * depending on _toggleOn. If _inverseOperationOnDisable is set, disabling does the opposite.
 */
using UnityEngine;

public class ToggleMusicOnEnable : MonoBehaviour
{
	public ManagedMusic[] _musics;
	public bool _toggleOn;
	public bool _onlyToggleOnce;
	public bool _inverseOperationOnDisable;

	void OnEnable()
	{
		for (int i = 0; i < _musics.Length; i++)
		{
			ManagedMusic music = _musics[i];
			if (_toggleOn)
			{
				music.gameObject.SetActive(true);
			}
			else
			{
				// Each track is stopped on its own _musicLayer.
				GameUtil.MusicManager.StopMusic(music, music._musicLayer);
			}
		}

		// After one run the component is disabled.
		if (_onlyToggleOnce)
		{
			this.enabled = false;
		}
	}

	void OnDisable()
	{
		if (_inverseOperationOnDisable)
		{
			for (int i = 0; i < _musics.Length; i++)
			{
				ManagedMusic music = _musics[i];
				if (!_toggleOn)
				{
					music.gameObject.SetActive(true);
				}
				else
				{
					GameUtil.MusicManager.StopMusic(music, music._musicLayer);
				}
			}

			if (_onlyToggleOnce)
			{
				this.enabled = false;
			}
		}
	}
}
