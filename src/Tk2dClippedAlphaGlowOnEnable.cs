/*
 * Pulses the alpha of each tk2dClippedSprite in _animatedSprites between _minAlpha and _maxAlpha.
 * The timer is re-seeded from _startingValue on every enable when that value is non-negative.
 */
using UnityEngine;

public class Tk2dClippedAlphaGlowOnEnable : MonoBehaviour
{
	private void OnEnable()
	{
		if (this._startingValue >= 0f)
		{
			this._startingValue = Mathf.Clamp(this._startingValue, this._minAlpha, this._maxAlpha);
			float normalizedValue = (this._startingValue - this._minAlpha) / (this._maxAlpha - this._minAlpha);
			// With min 0.5, max 1, rate 2 and start 1, the normalized value is 1 and the timer is
			// 0.5. Update then computes PingPong(0.5, 0.5) = 0.5, giving an alpha of 1.
			this._glowTimer = normalizedValue / this._glowRate;
		}
	}

	private void Update()
	{
		float alphaRange = this._maxAlpha - this._minAlpha;
		float alpha = this._minAlpha + Mathf.PingPong(this._glowTimer * this._glowRate * alphaRange, alphaRange);
		foreach (tk2dClippedSprite sprite in this._animatedSprites)
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
		this._glowTimer += Time.deltaTime;
	}

	public tk2dClippedSprite[] _animatedSprites;

	private float _glowTimer;

	public float _minAlpha = 0.5f;

	public float _maxAlpha = 1f;

	public float _glowRate = 1f;

	public float _startingValue = -1f;
}
