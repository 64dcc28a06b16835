/*
 * Shows sprites loaded from a Resources folder in sequence, as a video at _framerate, and keeps
 * player input disabled until the object is destroyed. A button press jumps to the end. The ending
 * phase fades out the sprite, the optional black background and the audio over _fadeTime, then
 * destroys the object.
 */
using UnityEngine;

public class PlayVideoFromImages : MonoBehaviour
{
	public string _folderName;
	public int _framerate = 24;
	public float _fadeTime = 2f;
	public SpriteRenderer _blackBackground;
	public float _audioStart = 1f;
	
	private Sprite[] _textures;
	int _currentIndex;
	SpriteRenderer _renderer;
	float _timer;
	bool _isEnding;
	Color _backgroundEndColor = Color.black;
	Color _endColor = Color.white;

	void Start()
	{
		_textures = Resources.LoadAll<Sprite>(_folderName);
		_renderer = GetComponent<SpriteRenderer>();
		_endColor.a = 0f;
		_backgroundEndColor.a = 0f;
		GetComponent<AudioSource>().PlayDelayed(_audioStart);
		GameUtil.Input.enabled = false;
	}

	void OnDestroy()
	{
		GameUtil.Input.enabled = true;
	}

	void Update()
	{
		if (!_isEnding)
		{
			// Frame index comes from elapsed time: at 24 fps, _timer = 0.5 gives 0.5 / (1/24) =
			// 12.
			_currentIndex = (int)(_timer / (1f / _framerate));
			if (GameUtil.AnyButtonPressed(true))
			{
				_currentIndex = _textures.Length;
			}

			if (_currentIndex < _textures.Length)
			{
				Sprite sprite = _textures[_currentIndex];
				_renderer.sprite = sprite;
			}
			else
			{
				_isEnding = true;
				// From here on, _timer is reused as the fade clock.
				_timer = 0f;
			}
		}
		if (_isEnding)
		{
			if (_timer < _fadeTime)
			{
				if (_blackBackground != null)
				{
					_blackBackground.color = Color.Lerp(Color.black, _backgroundEndColor, _timer / _fadeTime);
				}
				_renderer.color = Color.Lerp(Color.white, _endColor, _timer / _fadeTime);
				GetComponent<AudioSource>().volume = Mathf.Lerp(1,0,_timer/_fadeTime);
			}
			else
			{
				Destroy(gameObject);
			}
		}
		_timer += Time.deltaTime;
	}
}
