// Stand-in for the tk2d 2D sprite package (sprite animator); not the package's code.
using System;
using UnityEngine;

/// <summary>
/// Plays clips of a <see cref="tk2dSpriteAnimation"/> library on the sprite of its object. Each
/// Update advances the clip by Time.deltaTime times its fps, wrapping by the clip's wrap mode. Every
/// frame entered shows its sprite and, when it carries an event, raises AnimationEventTriggered
/// (the first frame too, when a clip starts). A Once clip stops after its last frame has been
/// shown for a full frame time and raises AnimationCompleted.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteAnimation library;

	[SerializeField]
	private int defaultClipId;

	public bool playAutomatically;

	/// <summary>Raised for every frame entered that carries an event: (animator, clip, frame index, frame's eventInfo).</summary>
	public event Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int, string> AnimationEventTriggered;

	/// <summary>Raised when a Once clip has played to its end (playing has stopped by then).</summary>
	public event Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dBaseSprite _sprite;
	private tk2dSpriteAnimationClip _currentClip;
	// Time into the clip, in frames (seconds times fps).
	private float _clipTime;
	// Index of the last frame step entered; for looping modes it is mapped to a frame index.
	private int _step;
	private int _currentFrame;
	private float _clipFps;
	private bool _playing;
	private bool _paused;
	// Bumped whenever a clip starts or stops, so an event handler that plays or stops ends the
	// advance in progress.
	private int _generation;
	// Set once any clip has been started, so Start does not replace a clip played before it.
	private bool _clipStarted;

	// --- library ---

	public tk2dSpriteAnimation Library
	{
		get { return library; }
		set { library = value; }
	}

	public tk2dSpriteAnimationClip DefaultClip
	{
		get { return library == null ? null : library.GetClipById(defaultClipId); }
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		return library == null ? null : library.GetClipByName(name);
	}

	// --- state ---

	/// <summary>The sprite on this object that the frames are shown on.</summary>
	public tk2dBaseSprite Sprite
	{
		get
		{
			if (_sprite == null)
			{
				_sprite = GetComponent<tk2dBaseSprite>();
			}
			return _sprite;
		}
	}

	/// <summary>The clip last started; before any has started, the default clip.</summary>
	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return _clipStarted ? _currentClip : DefaultClip; }
	}

	public int CurrentFrame
	{
		get { return _currentFrame; }
	}

	/// <summary>
	/// Frames per second of the current clip; reset when a clip starts (its fps unless
	/// overridden). Before any clip has started, the default clip's fps.
	/// </summary>
	public float ClipFps
	{
		get
		{
			if (_clipStarted)
			{
				return _clipFps;
			}
			tk2dSpriteAnimationClip clip = DefaultClip;
			return clip != null ? clip.fps : 0f;
		}
		set { _clipFps = value; }
	}

	/// <summary>Seconds played into the current clip.</summary>
	public float ClipTimeSeconds
	{
		get { return _clipFps > 0f ? _clipTime / _clipFps : 0f; }
	}

	public bool IsPlaying(string name)
	{
		return _playing && _currentClip != null && _currentClip.name == name;
	}

	/// <summary>Whether the sprite's renderer is seen by a camera.</summary>
	public bool isVisible
	{
		get
		{
			Renderer r = Sprite != null ? Sprite.CachedRenderer : GetComponent<Renderer>();
			return r != null && r.isVisible;
		}
	}

	// --- playing ---

	/// <summary>Plays the named clip; if it is already playing, it carries on.</summary>
	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = FindClip(name);
		if (clip != null)
		{
			Play(clip);
		}
	}

	/// <summary>Plays the clip from its start; if it is already playing, it carries on.</summary>
	public void Play(tk2dSpriteAnimationClip clip)
	{
		Play(clip, 0f, 0f);
	}

	/// <summary>
	/// Plays the clip from clipStartTime seconds, at overrideFps when above zero (else the clip's
	/// fps); if it is already playing, it carries on.
	/// </summary>
	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
	{
		if (clip == null)
		{
			return;
		}
		if (_playing && _currentClip == clip)
		{
			return;
		}
		float fps = overrideFps > 0f ? overrideFps : clip.fps;
		StartClip(clip, clipStartTime * fps, fps);
	}

	/// <summary>Plays the named clip from clipStartTime seconds in, even if it was already playing.</summary>
	public void PlayFrom(string name, float clipStartTime)
	{
		tk2dSpriteAnimationClip clip = FindClip(name);
		if (clip != null)
		{
			PlayFrom(clip, clipStartTime);
		}
	}

	public void PlayFrom(tk2dSpriteAnimationClip clip, float clipStartTime)
	{
		if (clip != null)
		{
			StartClip(clip, clipStartTime * clip.fps, clip.fps);
		}
	}

	/// <summary>Plays the current clip (the default clip if none has started) from that frame, even if it was already playing.</summary>
	public void PlayFromFrame(int frame)
	{
		PlayFromFrame(CurrentClip, frame);
	}

	public void PlayFromFrame(string name, int frame)
	{
		tk2dSpriteAnimationClip clip = FindClip(name);
		if (clip != null)
		{
			PlayFromFrame(clip, frame);
		}
	}

	public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
	{
		if (clip != null)
		{
			StartClip(clip, frame, clip.fps);
		}
	}

	public void Stop()
	{
		_playing = false;
		_generation++;
	}

	/// <summary>Stops and shows the first frame of the current clip.</summary>
	public void StopAndResetFrame()
	{
		if (_currentClip != null && !_currentClip.Empty)
		{
			_clipTime = 0f;
			_step = 0;
			ShowFrame(0);
		}
		Stop();
	}

	/// <summary>Holds the clip where it is; it goes on from there on Resume.</summary>
	public void Pause()
	{
		_paused = true;
	}

	public void Resume()
	{
		_paused = false;
	}

	/// <summary>Shows that frame of the current clip and goes on from it (no event is raised).</summary>
	public void SetFrame(int frame)
	{
		if (_currentClip == null || _currentClip.Empty)
		{
			return;
		}
		frame = Mathf.Clamp(frame, 0, _currentClip.frames.Length - 1);
		_step = frame;
		_clipTime = frame;
		ShowFrame(frame);
	}

	// --- frame loop ---

	private void Start()
	{
		if (playAutomatically && !_clipStarted)
		{
			Play(DefaultClip);
		}
	}

	private void Update()
	{
		if (!_playing || _paused || _currentClip == null)
		{
			return;
		}
		Advance(Time.deltaTime);
	}

	private void Advance(float deltaTime)
	{
		tk2dSpriteAnimationClip clip = _currentClip;
		if (clip.Empty)
		{
			return;
		}
		int count = clip.frames.Length;
		tk2dSpriteAnimationClip.WrapMode mode = clip.wrapMode;
		if (mode == tk2dSpriteAnimationClip.WrapMode.Single || mode == tk2dSpriteAnimationClip.WrapMode.RandomFrame)
		{
			return;
		}

		_clipTime += deltaTime * _clipFps;
		if (_clipTime < 0f)
		{
			_clipTime = 0f;
		}
		int target = (int)Math.Floor(_clipTime);
		int generation = _generation;

		if (mode == tk2dSpriteAnimationClip.WrapMode.Once)
		{
			while (_step < target && _step < count - 1)
			{
				_step++;
				EnterFrame(clip, _step);
				if (generation != _generation)
				{
					return;
				}
			}
			if (_clipTime >= count)
			{
				_clipTime = count;
				_playing = false;
				_generation++;
				Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> completed = AnimationCompleted;
				if (completed != null)
				{
					completed(this, clip);
				}
			}
			return;
		}

		int loopStart, period;
		LoopRegion(clip, out loopStart, out period);
		// A long hitch enters at most two full loops of frames.
		int maxSteps = 2 * period + loopStart;
		if (target - _step > maxSteps)
		{
			// Frames follow from the absolute step, so skipping steps keeps the phase.
			_step = target - maxSteps;
		}
		while (_step < target)
		{
			_step++;
			EnterFrame(clip, FrameForStep(clip, _step, loopStart, period));
			if (generation != _generation)
			{
				return;
			}
		}
		// Keep the time small: whole loops are taken off both the time and the step.
		while (_step >= loopStart + period)
		{
			_step -= period;
			_clipTime -= period;
		}
	}

	private static void LoopRegion(tk2dSpriteAnimationClip clip, out int loopStart, out int period)
	{
		int count = clip.frames.Length;
		loopStart = 0;
		period = count;
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				loopStart = Mathf.Clamp(clip.loopStart, 0, count - 1);
				period = count - loopStart;
				break;
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				period = count > 1 ? 2 * count - 2 : 1;
				break;
		}
	}

	private static int FrameForStep(tk2dSpriteAnimationClip clip, int step, int loopStart, int period)
	{
		int count = clip.frames.Length;
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				return step < loopStart ? step : loopStart + (step - loopStart) % period;
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
			{
				int m = step % period;
				return m < count ? m : period - m;
			}
			case tk2dSpriteAnimationClip.WrapMode.RandomLoop:
				return UnityEngine.Random.Range(0, count);
			default:
				return step % count;
		}
	}

	private void StartClip(tk2dSpriteAnimationClip clip, float startFrameTime, float fps)
	{
		_generation++;
		_clipStarted = true;
		_currentClip = clip;
		_clipFps = fps;
		_playing = true;
		_clipTime = Mathf.Max(0f, startFrameTime);
		_step = (int)Math.Floor(_clipTime);
		if (clip.Empty)
		{
			_playing = false;
			_currentFrame = 0;
			return;
		}
		int count = clip.frames.Length;
		int frame;
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.Single:
				_clipTime = 0f;
				_step = 0;
				frame = 0;
				break;
			case tk2dSpriteAnimationClip.WrapMode.RandomFrame:
				_clipTime = 0f;
				_step = 0;
				frame = UnityEngine.Random.Range(0, count);
				break;
			case tk2dSpriteAnimationClip.WrapMode.Once:
				_step = Mathf.Min(_step, count - 1);
				frame = _step;
				break;
			default:
			{
				int loopStart, period;
				LoopRegion(clip, out loopStart, out period);
				while (_step >= loopStart + period)
				{
					_step -= period;
					_clipTime -= period;
				}
				frame = FrameForStep(clip, _step, loopStart, period);
				break;
			}
		}
		EnterFrame(clip, frame);
	}

	private tk2dSpriteAnimationClip FindClip(string name)
	{
		tk2dSpriteAnimationClip clip = GetClipByName(name);
		if (clip == null)
		{
			Debug.LogWarning("tk2dSpriteAnimator: no clip named \"" + name + "\" on " + gameObject.name);
		}
		return clip;
	}

	private void EnterFrame(tk2dSpriteAnimationClip clip, int frame)
	{
		ShowFrame(frame);
		tk2dSpriteAnimationFrame f = clip.frames[frame];
		if (f != null && f.triggerEvent)
		{
			Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int, string> handler = AnimationEventTriggered;
			if (handler != null)
			{
				handler(this, clip, frame, f.eventInfo);
			}
		}
	}

	private void ShowFrame(int frame)
	{
		_currentFrame = frame;
		tk2dSpriteAnimationFrame f = _currentClip.frames[frame];
		tk2dBaseSprite sprite = Sprite;
		if (f == null || sprite == null)
		{
			return;
		}
		if (f.spriteCollection != null)
		{
			sprite.SetSprite(f.spriteCollection, f.spriteId);
		}
		else
		{
			sprite.SetSprite(f.spriteId);
		}
	}
}
