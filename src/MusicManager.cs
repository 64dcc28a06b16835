/*
 * Keeps one crossfading music channel per integer layer and advances every channel each frame. A
 * channel holds an active track that fades in, at most one previous track that fades out, and an
 * optional default loop that restarts whenever the active track is stopped or interrupted. The
 * public methods route calls to a channel by layer number. Start, set-default and get-default
 * create the channel on first use, while stop and interrupt on an unknown layer do nothing.
 * Playing tracks are moved under GameUtil.MusicManager's transform, and once faded out they are
 * handed back to their recorded parent or destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	/// <summary>
	/// Crossfade length in seconds that channels read through GameUtil.MusicManager when neither
	/// the incoming nor the outgoing track supplies a time.
	/// </summary>
	public float _defaultCrossfadeTime = 0.5f;

	/// <summary>
	/// Maps a layer number to its channel; _activeInstances holds the same objects in creation
	/// order for Update, and nothing here ever removes entries from either collection.
	/// </summary>
	Dictionary<int, MusicManagerInstance> _musicManagers = new Dictionary<int, MusicManagerInstance>();
	List<MusicManagerInstance> _activeInstances = new List<MusicManagerInstance>();

	/// <summary>
	/// Time.deltaTime is scaled time, so fades slow down or stop along with Time.timeScale.
	/// </summary>
	void Update()
	{
		for (int i = 0; i < _activeInstances.Count; i++)
		{
			_activeInstances[i].Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Creating the channel on demand means starting music on a new layer number always succeeds.
	/// </summary>
	public void StartMusic(ManagedMusic source, int musicLayer)
	{
		if (!_musicManagers.ContainsKey(musicLayer))
		{
			MusicManagerInstance newMusicLayer = new MusicManagerInstance();
			_musicManagers.Add(musicLayer, newMusicLayer);
			_activeInstances.Add(newMusicLayer);
		}
		
		_musicManagers[musicLayer].StartMusic(source);
	}

	public void StopMusic(ManagedMusic source, int musicLayer)
	{
		if (_musicManagers.ContainsKey(musicLayer))
		{
			_musicManagers[musicLayer].StopMusic(source);
		}
	}

	/// <summary>
	/// The default loop is cleared first, because stopping the active track with a default still
	/// set would immediately start that default again.
	/// </summary>
	public void StopAllMusic()
	{
		for (int i = 0; i < _activeInstances.Count; i++)
		{
			_activeInstances[i].DefaultLoop = null;
			_activeInstances[i].StopActiveMusic();
		}
	}

	/// <summary>
	/// Unlike StopMusic, the track is dropped at once with no fade-out.
	/// </summary>
	public void InterruptMusic(ManagedMusic source, int musicLayer)
	{
		if (_musicManagers.ContainsKey(musicLayer))
		{
			_musicManagers[musicLayer].InterruptMusic(source);
		}
	}

	public void SetDefaultLoop(ManagedMusic music, int musicLayer)
	{
		if (!_musicManagers.ContainsKey(musicLayer))
		{
			MusicManagerInstance newMusicLayer = new MusicManagerInstance();
			_musicManagers.Add(musicLayer, newMusicLayer);
			_activeInstances.Add(newMusicLayer);
		}
		
		_musicManagers[musicLayer].DefaultLoop = music;
	}

	/// <summary>
	/// Reading an unused layer creates an empty channel as a side effect.
	/// </summary>
	public ManagedMusic GetDefaultLoop(int musicLayer)
	{
		if (!_musicManagers.ContainsKey(musicLayer))
		{
			MusicManagerInstance newMusicLayer = new MusicManagerInstance();
			_musicManagers.Add(musicLayer, newMusicLayer);
			_activeInstances.Add(newMusicLayer);
		}

		return _musicManagers[musicLayer].DefaultLoop;
	}

	class MusicManagerInstance
	{
		ManagedMusic _defaultLoop;
		ManagedMusic _fadingMusic;
		ManagedMusic _activeMusic;
		/// <summary>
		/// Fade progress from 0 to 1, where 1 means no fade is running. A _crossfadeTime of 0 means
		/// the length is still unresolved, and Update chooses it on the next frame.
		/// </summary>
		float _crossfadeValue = 1.0f;
		float _crossfadeTimer;
		float _crossfadeTime;

		public MusicManagerInstance()
		{
		}

		/// <summary>
		/// Callers check that LevelLoader exists first; the slow fade is used while the level is
		/// loading or either white transition object is active.
		/// </summary>
		private bool MustUseSlowCrossfade()
		{
			return !LevelLoader.GetInstance().isLevelReady || LevelLoader.GetInstance()._whiteTransitionIn.gameObject.activeSelf || LevelLoader.GetInstance()._whiteTransitionOut.gameObject.activeSelf;
		}

		public void Update(float deltaTime)
		{
			// A value of -1 marks a missing track, and the outgoing track's outro time wins unless
			// it is -1. For example, incoming 2 and outgoing outro 3 gives 3, and a 0 on either
			// side gives an instant cut. A resolved 0 is recomputed every frame.
			if (_crossfadeTime <= 0)
			{
				float activeMusicCrossfadeTime = _activeMusic != null ? _activeMusic._crossfadeTime : -1;
				float fadingMusicCrossfadeTime = _fadingMusic != null ? (_fadingMusic._outroCrossfadeTime != -1 ? _fadingMusic._outroCrossfadeTime : _fadingMusic._crossfadeTime) : -1;

				if (LevelLoader.GetInstance() != null && MustUseSlowCrossfade())
				{
					_crossfadeTime = 10.0f;
				}
				else if (activeMusicCrossfadeTime != -1 && fadingMusicCrossfadeTime != -1)
				{
					if (activeMusicCrossfadeTime == 0 || fadingMusicCrossfadeTime == 0)
					{
						_crossfadeTime = 0;
					}
					else
					{
						_crossfadeTime = Mathf.Max(fadingMusicCrossfadeTime, activeMusicCrossfadeTime);
					}
				}
				else if (activeMusicCrossfadeTime != -1)
				{
					_crossfadeTime = activeMusicCrossfadeTime;
				}
				else if (fadingMusicCrossfadeTime != -1)
				{
					_crossfadeTime = fadingMusicCrossfadeTime;
				}
				else
				{
					_crossfadeTime = GameUtil.MusicManager._defaultCrossfadeTime;
				}
			}

			if (_crossfadeValue < 1.0f)
			{
				// The volumes use the timer from before this frame's increment, so the first frame
				// after a start sets the incoming volume to 0. With a 2-second fade, a timer of
				// 0.5 gives 0.25: the outgoing track plays at 75% of its initial volume and the
				// incoming one at 25%.
				_crossfadeValue = _crossfadeTime > 0 ? _crossfadeTimer / _crossfadeTime : 1;
				if (_fadingMusic != null)
				{
					_fadingMusic.GetComponent<AudioSource>().volume = Mathf.Lerp(_fadingMusic.initialVolume, 0, _crossfadeValue);
				}

				if (_activeMusic != null)
				{
					_activeMusic.GetComponent<AudioSource>().volume = Mathf.Lerp(0, _activeMusic.initialVolume, _crossfadeValue);
				}
				
				_crossfadeTimer += deltaTime;
			}
			else if (_fadingMusic != null)
			{
				// The outgoing track is finished on the frame after progress reaches 1.
				EndFadingMusic();
			}

			// A non-looping track flagged _autoStopWhenDone is stopped once its source stops
			// playing, which lets the default loop take over.
			if (_activeMusic != null && !_activeMusic.GetComponent<AudioSource>().loop && _activeMusic._autoStopWhenDone && !_activeMusic.GetComponent<AudioSource>().isPlaying)
			{
				StopMusic(_activeMusic);
			}
		}

		void EndFadingMusic()
		{
			_fadingMusic.SaveInitialVolume();

			_fadingMusic.GetComponent<AudioSource>().volume = 0;
			_fadingMusic.StopMusic();
			// The second check also treats a parent whose Unity object was destroyed as missing,
			// so in that case the track is destroyed instead.
			if (_fadingMusic.initialParent != null && !_fadingMusic.initialParent.Equals(null))
			{
				_fadingMusic.transform.parent = _fadingMusic.initialParent;
				if (_fadingMusic != null) _fadingMusic.EndMusic();
			}
			else
			{
				UnityEngine.Object.Destroy(_fadingMusic.gameObject);
			}

			_fadingMusic = null;
		}

		/// <summary>
		/// Starting the current active track again does nothing. If the source is still fading out,
		/// it is taken out of the fading slot so that EndFadingMusic cannot stop it. Any older
		/// fading track is finished at once, so no more than two tracks ever overlap.
		/// </summary>
		public void StartMusic(ManagedMusic source)
		{
			if (source != _activeMusic)
			{
				if (_fadingMusic == source)
				{
					_fadingMusic = null;
				}
				if (_activeMusic != null)
				{
					if (_fadingMusic != null)
					{
						EndFadingMusic();
					}

					_fadingMusic = _activeMusic;
				}

				_activeMusic = source;

				_activeMusic.SaveInitialVolume();

				_activeMusic.GetComponent<AudioSource>().volume = 0;
				_activeMusic.PlayMusic();
				
				// The original parent is recorded only when the track is not already under the
				// manager, so a track restarted while still parented there keeps its first
				// recorded parent.
				if (_activeMusic.transform.parent != GameUtil.MusicManager.transform)
				{
					_activeMusic.initialParent = _activeMusic.transform.parent;
					_activeMusic.transform.parent = GameUtil.MusicManager.transform;
				}

				_crossfadeValue = 0;
				_crossfadeTimer = 0;
				_crossfadeTime = 0;
			}
		}

		public void StopActiveMusic()
		{
			StopMusic(_activeMusic);
		}

		/// <summary>
		/// Only the active track is acted on. It moves into the fading slot, and the default loop,
		/// if set, then fades in against it.
		/// </summary>
		public void StopMusic(ManagedMusic source)
		{
			if (_activeMusic == source)
			{
				if (_fadingMusic != null)
				{
					EndFadingMusic();
				}

				_fadingMusic = _activeMusic;
				
				_activeMusic = null;

				_crossfadeValue = 0;
				_crossfadeTimer = 0;
				_crossfadeTime = 0;

				if (_defaultLoop != null)
				{
					_defaultLoop.gameObject.SetActive(true);
					StartMusic(_defaultLoop);
				}
			}
		}

		/// <summary>
		/// The parent is restored immediately and the existing fading track is left as it is. If
		/// the source was the fading track, the channel simply forgets it.
		/// </summary>
		public void InterruptMusic(ManagedMusic source)
		{
			if (_activeMusic == source)
			{
				_activeMusic.transform.parent = _activeMusic.initialParent;
				_activeMusic = null;

				_crossfadeValue = 0;
				_crossfadeTimer = 0;
				_crossfadeTime = 0;

				if (_defaultLoop != null)
				{
					_defaultLoop.gameObject.SetActive(true);
					StartMusic(_defaultLoop);
				}
			}

			if (_fadingMusic == source)
			{
				_fadingMusic = null;
			}
		}

		public ManagedMusic DefaultLoop
		{
			get
			{
				return _defaultLoop;
			}
			set
			{
				// The new value is stored before StopMusic, so that stop starts the new default
				// rather than the old one.
				ManagedMusic oldDefaultLoop = _defaultLoop;
				_defaultLoop = value;
				if (oldDefaultLoop != null && oldDefaultLoop == _activeMusic)
				{
					StopMusic(oldDefaultLoop);
				}

				if (_activeMusic == null && _defaultLoop != null)
				{
					_defaultLoop.gameObject.SetActive(true);
					StartMusic(_defaultLoop);
				}
			}
		}
	}
}
