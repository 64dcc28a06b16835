/*
 * Plays a voiceover clip through VoiceoverManager once the level is ready, after an optional
 * delay. The first flag override that matches the save state replaces the default clip.
 * PLAY_ONCE_EVER records the clip in the save and skips it from then on. Any rule other than
 * PLAY_EVERYTIME disables the component after it plays.
 */
using System;
using UnityEngine;

public class PlayVoiceover : MonoBehaviour
{
	public AudioClip _voiceoverClip;
	public FlagVoiceoverOverride[] _flagOverrides;
	public float _delay;
	public bool _overrideQueue;
	public VoiceoverPlayRule _playRule;
	public bool _onlyPlayIfNoOtherVO;
	/// <summary>
	/// Tracks the LevelReady subscription so OnDisable removes only a handler that was actually
	/// added.
	/// </summary>
	bool _isRegisteredToLevelReady;

	private void OnEnable()
	{
		if (LevelLoader.GetInstance().isLevelReady)
		{
			PlayVoiceOverOnEnable();
		}
		else
		{
			LevelLoader.GetInstance().LevelReady += PlayVoiceOverOnEnable;
			_isRegisteredToLevelReady = true;
		}
	}

	private void OnDisable()
	{
		if (_isRegisteredToLevelReady)
		{
			LevelLoader.GetInstance().LevelReady -= PlayVoiceOverOnEnable;
			_isRegisteredToLevelReady = false;
		}
	}

	void PlayVoiceOverOnEnable()
	{
		if(_delay > 0f)
		{
			Invoke("StartVoiceover", _delay);
		}
		else
		{
			StartVoiceover();
		}
	}

	void StartVoiceover()
	{
		if (_playRule == VoiceoverPlayRule.PLAY_ONCE_EVER)
		{
			// The key is the hash of the default clip's name, recorded before playback, so it is
			// recorded even when an override clip is what plays.
			int voHash = _voiceoverClip.name.GetHashCode();
			if (SaveManager.GetInstance().currentSaveGame.playedOnceEverVO.Contains(voHash)) 
			{
				return; 
			}
			else 
			{ 
				SaveManager.GetInstance().currentSaveGame.playedOnceEverVO.Add(voHash); 
			}
		}

		// The first override whose flag state matches replaces the default clip; it disables this
		// component under the same play rule before returning.
		foreach (FlagVoiceoverOverride flagOverride in _flagOverrides)
		{
			bool flagIsActive = SaveManager.GetInstance().currentSaveGame.HasFlag(flagOverride.flag, false);
			if(flagIsActive == flagOverride.flagMustBeActive)
			{
				GameUtil.VoiceoverManager.PlayVoiceover(flagOverride.voiceoverClip, _overrideQueue, _onlyPlayIfNoOtherVO);
				if(_playRule != VoiceoverPlayRule.PLAY_EVERYTIME)
				{
					this.enabled = false;
				}
				return;
			}
		}
		
		GameUtil.VoiceoverManager.PlayVoiceover(_voiceoverClip, _overrideQueue, _onlyPlayIfNoOtherVO);

		if(_playRule != VoiceoverPlayRule.PLAY_EVERYTIME)
		{
			this.enabled = false;
		}
	}

	/// <summary>
	/// Serialized override entry; with flagMustBeActive false, the entry matches when the flag is
	/// not set.
	/// </summary>
	[Serializable]
	public class FlagVoiceoverOverride
	{
		public GameFlag flag;
		public AudioClip voiceoverClip;
		public bool flagMustBeActive = true;
	}
}
