/*
 * Pulses a text element between its opaque color and half that color once a delay has passed,
 * timed in real time so a zero time scale doesn't stop it.
 */
using UnityEngine;

public class BlinkingText : MonoBehaviour
{
	public float _delay;

	public TMPro.TMP_Text _uiText;

	private float _blinkStartTime;

	private Color _fromColor;
	private Color _toColor;

	private void Start()
	{
		_blinkStartTime = Time.realtimeSinceStartup;
		_fromColor = new Color(_uiText.color.r, _uiText.color.g, _uiText.color.b, 1.0f);
	}

	private void Update()
	{
		if (_uiText != null && Time.realtimeSinceStartup - _blinkStartTime > _delay)
		{
			// Scaling by 0.5 halves alpha as well, and PingPong over doubled time completes one
			// dim-and-back cycle each second.
			_uiText.color = Color.Lerp(_fromColor, _fromColor * 0.5f, Mathf.PingPong(2.0f * (Time.realtimeSinceStartup - _blinkStartTime), 1.0f));
		}
	}
}
