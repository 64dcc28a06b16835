using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The sound-effect player of an object: plays its named sounds through AudioSources it adds to
/// its own object, so the sounds follow the object, on the SFX mixer group published by
/// GameStartup (or on _overrideAudioMixerGroup).
///
/// A sound that loops keeps playing until StopLoop is called with the same name; playing it again
/// while it loops does not start a second copy. Other sounds play to their end, each on its own
/// source, so several can overlap.
///
/// A dynamic sound swaps a requested name for a list of other sounds, all played in its place
/// (footsteps that change with the floor, for example). The latest swap of a name wins, and
/// removing it with the same list brings back the default sound.
///
/// While the manager's object is inactive nothing plays, and disabling it stops every sound.
/// </summary>
public class AudioManager : MonoBehaviour
{
	[Serializable]
	public class Sound
	{
		public string _name;
		/// <summary>
		/// One clip is picked at random each time the sound plays.
		/// </summary>
		public AudioClip[] _clips;
		public float _volume = 1f;
		public float _minPitch = 1f;
		public float _maxPitch = 1f;
		public bool _loop;
		/// <summary>
		/// A clip started less than this many seconds ago, by any manager, is not started again,
		/// e.g. many monsters hit in the same frame make one hit sound. Zero never blocks.
		/// </summary>
		public float _cooldown;
	}

	public Sound[] _sounds;
	/// <summary>
	/// Multiplies the volume of every sound of this manager, those already playing included.
	/// </summary>
	public float _globalVolume = 1f;
	public AudioMixerGroup _overrideAudioMixerGroup;
	/// <summary>
	/// 0 plays the sounds flat (2D), 1 places them at the manager's position (3D).
	/// </summary>
	public float _spatialBlend;
	/// <summary>
	/// Lets the sounds play while the AudioListener is paused, as menu sounds do.
	/// </summary>
	public bool _canPlayWhilePaused;

	/// <summary>
	/// Last start time of each clip, shared by every manager for the sounds' cooldowns. Cleared on
	/// level change so the clips of an unloaded level are not held.
	/// </summary>
	private static Dictionary<AudioClip, float> _clipStartTimes = new Dictionary<AudioClip, float>();

	class Voice
	{
		public AudioSource source;
		public Sound sound;
		/// <summary>
		/// The requested name a loop was started under; null for a sound that plays to its end.
		/// </summary>
		public string loopName;
	}

	private List<Voice> _voices = new List<Voice>();
	/// <summary>
	/// Requested sound name to the sounds played instead; see ChangeDynamicSound.
	/// </summary>
	private Dictionary<string, List<string>> _dynamicSounds = new Dictionary<string, List<string>>();

	public static void ClearAudioCaches()
	{
		_clipStartTimes.Clear();
	}

	public void PlaySound(string soundName)
	{
		if (string.IsNullOrEmpty(soundName) || !isActiveAndEnabled)
		{
			return;
		}

		List<string> playedSounds;
		if (_dynamicSounds.TryGetValue(soundName, out playedSounds))
		{
			// Replacements are played as they are, not swapped again.
			for (int i = 0; i < playedSounds.Count; i++)
			{
				PlayOwnSound(playedSounds[i], soundName);
			}
		}
		else
		{
			PlayOwnSound(soundName, soundName);
		}
	}

	/// <summary>
	/// Stops the loops started under this name, the dynamic sounds played in its place included.
	/// </summary>
	public void StopLoop(ref string soundName)
	{
		for (int i = 0; i < _voices.Count; i++)
		{
			Voice voice = _voices[i];
			if (voice.loopName != null && voice.loopName == soundName)
			{
				voice.source.Stop();
				voice.loopName = null;
				voice.sound = null;
			}
		}
	}

	/// <summary>
	/// From now on, playing requestedSound plays every sound of playedSounds instead. A later call
	/// for the same name replaces this one.
	/// </summary>
	public void ChangeDynamicSound(string requestedSound, List<string> playedSounds)
	{
		_dynamicSounds[requestedSound] = new List<string>(playedSounds);
	}

	/// <summary>
	/// Undoes the swap made with these same sounds; a swap made since with other sounds is kept.
	/// </summary>
	public void RemoveDynamicSound(string requestedSound, List<string> playedSounds)
	{
		List<string> current;
		if (_dynamicSounds.TryGetValue(requestedSound, out current) && SameSounds(current, playedSounds))
		{
			_dynamicSounds.Remove(requestedSound);
		}
	}

	private static bool SameSounds(List<string> a, List<string> b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}
		for (int i = 0; i < a.Count; i++)
		{
			if (a[i] != b[i])
			{
				return false;
			}
		}
		return true;
	}

	private void PlayOwnSound(string soundName, string requestedName)
	{
		Sound sound = FindSound(soundName);
		if (sound == null)
		{
			Debug.LogWarning("AUDIO - Sound not found: " + soundName + " on " + gameObject.name);
			return;
		}
		if (sound._clips == null || sound._clips.Length == 0)
		{
			return;
		}

		if (sound._loop)
		{
			// A loop already running under this name carries on.
			for (int i = 0; i < _voices.Count; i++)
			{
				if (_voices[i].sound == sound && _voices[i].loopName == requestedName && _voices[i].source.isPlaying)
				{
					return;
				}
			}
		}

		AudioClip clip = sound._clips[UnityEngine.Random.Range(0, sound._clips.Length)];
		if (clip == null)
		{
			return;
		}

		// Unscaled time, so cooldowns run on while the game is paused.
		float now = Time.unscaledTime;
		float lastStart;
		if (sound._cooldown > 0f && _clipStartTimes.TryGetValue(clip, out lastStart) && now - lastStart >= 0f && now - lastStart < sound._cooldown)
		{
			return;
		}
		_clipStartTimes[clip] = now;

		Voice voice = GetFreeVoice();
		voice.sound = sound;
		voice.loopName = sound._loop ? requestedName : null;

		AudioSource source = voice.source;
		source.clip = clip;
		source.loop = sound._loop;
		source.volume = sound._volume * _globalVolume;
		source.pitch = UnityEngine.Random.Range(sound._minPitch, sound._maxPitch);
		source.spatialBlend = _spatialBlend;
		source.ignoreListenerPause = _canPlayWhilePaused;
		source.outputAudioMixerGroup = _overrideAudioMixerGroup != null ? _overrideAudioMixerGroup : GameUtil.audioSFX;
		source.Play();
	}

	private Sound FindSound(string soundName)
	{
		if (_sounds == null)
		{
			return null;
		}
		for (int i = 0; i < _sounds.Length; i++)
		{
			if (_sounds[i] != null && _sounds[i]._name == soundName)
			{
				return _sounds[i];
			}
		}
		return null;
	}

	/// <summary>
	/// A source that is not playing (its sound ended or its loop was stopped) is reused; a new one
	/// is added only when all are busy.
	/// </summary>
	private Voice GetFreeVoice()
	{
		for (int i = _voices.Count - 1; i >= 0; i--)
		{
			Voice voice = _voices[i];
			if (voice.source == null)
			{
				_voices.RemoveAt(i);
			}
			else if (!voice.source.isPlaying)
			{
				return voice;
			}
		}

		Voice newVoice = new Voice();
		newVoice.source = gameObject.AddComponent<AudioSource>();
		newVoice.source.playOnAwake = false;
		_voices.Add(newVoice);
		return newVoice;
	}

	void Update()
	{
		// Follows volume changes made on the manager while sounds play.
		for (int i = 0; i < _voices.Count; i++)
		{
			Voice voice = _voices[i];
			if (voice.sound != null && voice.source != null)
			{
				voice.source.volume = voice.sound._volume * _globalVolume;
			}
		}
	}

	void OnDisable()
	{
		// The sources on this object stop with it; loops start again only when played again.
		for (int i = 0; i < _voices.Count; i++)
		{
			if (_voices[i].source != null)
			{
				_voices[i].source.Stop();
			}
			_voices[i].loopName = null;
			_voices[i].sound = null;
		}
	}
}
