/*
 * Plays a MovieTexture on a mesh each time the object is enabled. When playback stops, or on
 * direction or button input after _timeBeforeDsiableOnInput seconds, it fades the material's
 * _ColorMult to transparent white and deactivates itself. _timer only advances during the fade,
 * while _cancelTimer counts the time since enable.
 */
using UnityEngine;
using System.Collections;

public class PlayVideoOnEnable : MonoBehaviour
{
	public MeshRenderer _movieTexture;
	public ManagedMusic _music;
	[SerializeField]
	private Material _defaultVideoMaterial;
	[SerializeField]
	private Material _transitionVideoMaterial;
	public bool _loopVideo;
	public bool _disableOnInput = true;
	public float _timeBeforeDsiableOnInput = 3f;
	public float _fadeTime = 1f;
	bool _isEnding;
	bool _initializeNextFrame;
	float _timer;
	float _cancelTimer;

	bool _hardwareVideoPlaying;
	bool _issuePluginEvent;

	Color _endColor = Color.white;
	bool _firstEnable = true;

	void Awake()
	{
		_endColor.a = 0f;
	}

	void OnEnable()
	{
		// These are reset on every enable, so the fade and the input delay restart from zero each
		// time the object is reactivated.
		_isEnding = false;
		_timer = 0f;
		_cancelTimer = 0f;

		if (!_firstEnable 
			&& _music.gameObject.activeSelf)
		{
		}

		InitializeVideo();
		StartVideo();
		// The shared material is reset to opaque white because an earlier fade left it
		// transparent. The mesh is hidden now and shown on the next Update.
		_movieTexture.sharedMaterial.SetColor("_ColorMult", Color.white);
		_movieTexture.gameObject.SetActive(false);
		_initializeNextFrame = true;
		_firstEnable = false;
	}

	void Update()
	{
		if (_initializeNextFrame)
		{
			_initializeNextFrame = false;
			_movieTexture.gameObject.SetActive(true);
		}
		else
		{
			UpdateVideo();
		}

		// With _loopVideo set, the movie keeps playing, so only input can end it.
		if (!IsVideoPlaying())
		{
			_isEnding = true;
		}
		else if (_disableOnInput)
		{
			if (GameUtil.Input.GetInputDirection(true) != Vector2.zero || GameUtil.AnyButtonPressed(true))
			{
				if (_cancelTimer >= _timeBeforeDsiableOnInput)
				{
					_isEnding = true;
				}
			}
		}

		if (_isEnding)
		{
			// Fade fraction: with _fadeTime 1, at _timer 0.5 the multiplier is halfway from white
			// to transparent.
			_movieTexture.sharedMaterial.SetColor("_ColorMult", Color.Lerp(Color.white, _endColor, _timer/_fadeTime));
			if (_timer >= _fadeTime)
			{
				StopVideo();
				gameObject.SetActive(false);
			}
			_timer += Time.deltaTime;
		}

		_cancelTimer += Time.deltaTime;
	}

	void OnDestroy()
	{
		if (IsVideoPlaying())
		{
			StopVideo();
		}
	}

	private void InitializeVideo()
	{
		_movieTexture.material = _defaultVideoMaterial;
	}

	private void StartVideo()
	{
		((MovieTexture)_movieTexture.material.mainTexture).loop = _loopVideo;
		((MovieTexture)_movieTexture.material.mainTexture).Play();
	}

	private void UpdateVideo()
	{
	}

	private void StopVideo()
	{
		((MovieTexture)_movieTexture.material.mainTexture).Stop();
	}

	private bool IsVideoPlaying()
	{
		return ((MovieTexture)_movieTexture.material.mainTexture).isPlaying;
	}

	private IEnumerator CallPluginAtEndOfFrames()
	{
		while (_issuePluginEvent)
		{
			// Wait until all frame rendering is done
			yield return new WaitForEndOfFrame();
		}
	}

	private void OnPlaybackFinish()
	{
		_hardwareVideoPlaying = false;
	}
}
