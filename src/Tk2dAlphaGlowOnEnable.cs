/*
 * Pulses the alpha of every sprite in _animatedSprites between _minAlpha and _maxAlpha, as
 * Tk2dAlphaGlow does. Here the timer is re-seeded from _startingValue on each enable instead of
 * once. A negative _startingValue leaves the timer where the last enable left it.
 */
using UnityEngine;

public class Tk2dAlphaGlowOnEnable : MonoBehaviour
{
	private void OnEnable()
	{
		if (this._startingValue >= 0f)
		{
			this._startingValue = Mathf.Clamp(this._startingValue, this._minAlpha, this._maxAlpha);
			float normalizedValue = (this._startingValue - this._minAlpha) / (this._maxAlpha - this._minAlpha);
			this._glowTimer = normalizedValue / this._glowRate;
		}
	}

	private void Update()
	{
		float alphaRange = this._maxAlpha - this._minAlpha;
		// The argument rises by rate*range per second, and PingPong reflects it at range. So the
		// alpha climbs from min to max in 1/rate seconds and falls back over the same time.
		float alpha = this._minAlpha + Mathf.PingPong(this._glowTimer * this._glowRate * alphaRange, alphaRange);
		foreach (tk2dSprite sprite in this._animatedSprites)
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
		this._glowTimer += Time.deltaTime;
	}

	public tk2dSprite[] _animatedSprites;

	private float _glowTimer;

	public float _minAlpha = 0.5f;

	public float _maxAlpha = 1f;

	public float _glowRate = 1f;

	public float _startingValue = -1f;
}
