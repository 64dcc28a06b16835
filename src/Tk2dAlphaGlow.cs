/*
 * Pulses the alpha of every sprite in _animatedSprites back and forth between _minAlpha and
 * _maxAlpha each frame, keeping each sprite's RGB. A non-negative _startingValue seeds the timer
 * in Start so that the first frame shows that alpha.
 */
using UnityEngine;

public class Tk2dAlphaGlow : MonoBehaviour
{
	private void Start()
	{
		if (this._startingValue >= 0f)
		{
			this._startingValue = Mathf.Clamp(this._startingValue, this._minAlpha, this._maxAlpha);
			float normalizedValue = (this._startingValue - this._minAlpha) / (this._maxAlpha - this._minAlpha);
			// This inverts the Update formula. With min 0.5, max 1, rate 1 and start 0.75, the
			// timer is 0.5, so PingPong(0.25, 0.5) gives an alpha of 0.75.
			this._glowTimer = normalizedValue / this._glowRate;
		}
	}

	private void Update()
	{
		float alphaRange = this._maxAlpha - this._minAlpha;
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
