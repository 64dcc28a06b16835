/*
 * At start, multiplies the tk2d sprite's current red, green and blue by random factors between 1 -
 * _variance and 1 + _variance, keeping alpha. It then refreshes the sprite's base colour.
 */
using UnityEngine;

public class Tk2dRandomSpriteColorByVariance : MonoBehaviour {

	public bool _randomEachChannel = true;

	public bool _smoothCurve;

	public tk2dSprite _sprite;

	public float _variance = 0.1f;

	void Reset ()
	{
		_sprite = GetComponentInChildren<tk2dSprite>();
	}

	void Start () {
		if (_randomEachChannel) {
			if (_smoothCurve) {
				// A separate factor per channel shifts the hue slightly; for example, variance
				// 0.1, red 0.5 and a value of 0.75 give 0.5 * 1.05 = 0.525.
				_sprite.color = new Color(_sprite.color.r * Mathf.SmoothStep(1f-_variance,1f+_variance, Random.value),
					_sprite.color.g * Mathf.SmoothStep(1f-_variance,1f+_variance, Random.value),
					_sprite.color.b * Mathf.SmoothStep(1f-_variance,1f+_variance, Random.value),
					_sprite.color.a);
			} else {
				_sprite.color = new Color(_sprite.color.r * Mathf.Lerp(1f-_variance,1f+_variance, Random.value),
					_sprite.color.g * Mathf.Lerp(1f-_variance,1f+_variance, Random.value),
					_sprite.color.b * Mathf.Lerp(1f-_variance,1f+_variance, Random.value),
					_sprite.color.a);
			}
		}
		else {
			// One factor for all channels changes only brightness.
			var random = _smoothCurve ? Mathf.SmoothStep(0, 1, Random.value) : Random.value;
			
			_sprite.color = new Color(_sprite.color.r * Mathf.Lerp(1f-_variance,1f+_variance, random),
				_sprite.color.g * Mathf.Lerp(1f-_variance,1f+_variance, random),
				_sprite.color.b * Mathf.Lerp(1f-_variance,1f+_variance, random),
				_sprite.color.a);
		}
		
		_sprite.UpdateRootBaseColor();
	}
}
