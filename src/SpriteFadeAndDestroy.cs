/*
 * Keeps a sprite at full colour for _timeBeforeFade seconds, then fades its alpha to zero over
 * _fadeTime seconds. Finally it destroys the renderer's object and this one.
 */
using UnityEngine;

public class SpriteFadeAndDestroy : MonoBehaviour {

	public float _fadeTime;
	public float _timeBeforeFade;
	public SpriteRenderer _renderer;

	private float _fadeTimer = 0f;
	private Color _initialColor;
	private Color _finalColor;

	private void Reset ()
	{
		_renderer = GetComponentInChildren<SpriteRenderer>();
	}

	void Start () {
		_fadeTimer = 0f;
		if (_renderer == null)
		{
			_renderer = GetComponentInChildren<SpriteRenderer>();
		}
		// Colours are cached once; the fade targets the starting colour with alpha 0.
		_initialColor = _renderer.color;
		_finalColor = _renderer.color;
		_finalColor.a = 0f;
	}

	protected virtual void LateUpdate () {
		if (_fadeTimer < _timeBeforeFade + _fadeTime)
		{
			_fadeTimer += Time.deltaTime;
			
			if (_fadeTimer > _timeBeforeFade)
			{
				// With a wait of 2, a fade of 1 and a timer of 2.5, t is 0.5, giving half the
				// starting alpha.
				_renderer.color = Color.Lerp(_initialColor, _finalColor, (_fadeTimer - _timeBeforeFade) / _fadeTime);
			}
		} else {
			// The renderer may sit on a child, so its object is destroyed separately only when it
			// differs from this one.
			if (_renderer.gameObject != gameObject)
			{
				Destroy(_renderer.gameObject);
			}
			Destroy(gameObject);
		}
	}

}
