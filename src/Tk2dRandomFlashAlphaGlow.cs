/*
 * Gives each sprite in _animatedSprites its own random flash schedule, kept in a FlashingSprite
 * record. Update counts down each record's flash and its wait for the next flash. It colors the
 * sprite by lerping between opaque white and white at _minAlpha. OnDisable turns every tracked
 * sprite opaque black.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tk2dRandomFlashAlphaGlow : MonoBehaviour
{
	private void Start()
	{
		foreach (tk2dSprite sprite in this._animatedSprites)
		{
			// Each sprite starts with no flash and a random first delay of up to the sum of the
			// base and additional occurrence times.
			this._flashingSprites.Add(new Tk2dRandomFlashAlphaGlow.FlashingSprite(sprite, 0f, UnityEngine.Random.value * (this._baseOccuranceTime + this._additionalOccuranceTime)));
		}
		this._minColor = Color.white;
		this._minColor.a = this._minAlpha;
	}

	private void Update()
	{
		foreach (Tk2dRandomFlashAlphaGlow.FlashingSprite flashingSprite in this._flashingSprites)
		{
			// When the wait passes zero, a new flash of _baseFlashTime plus up to
			// _additionalFlashTime begins. The next flash is then scheduled _baseOccuranceTime
			// plus up to _additionalOccuranceTime away.
			if (flashingSprite.occuranceTime < 0f)
			{
				flashingSprite.flashTime = this._baseFlashTime + UnityEngine.Random.value * this._additionalFlashTime;
				flashingSprite.flashTimer = flashingSprite.flashTime;
				flashingSprite.occuranceTime = this._baseOccuranceTime + UnityEngine.Random.value * this._additionalOccuranceTime;
			}
			flashingSprite.flashTimer -= Time.deltaTime;
			flashingSprite.occuranceTime -= Time.deltaTime;
			// As flashTimer runs down from flashTime, t goes from 1 to 0, so the sprite snaps to
			// opaque white and fades to _minColor. For example, with flashTime 0.6 and _minAlpha
			// 0.5, 0.3 s in gives t 0.5 and an alpha of 0.75.
			flashingSprite.sprite.color = Color.Lerp(this._minColor, Color.white, flashingSprite.flashTimer / flashingSprite.flashTime);
		}
	}

	private void OnDisable()
	{
		foreach (Tk2dRandomFlashAlphaGlow.FlashingSprite flashingSprite in this._flashingSprites)
		{
			flashingSprite.sprite.color = new Color(0f, 0f, 0f, 1f);
		}
	}

	public tk2dSprite[] _animatedSprites;

	private Color _minColor;

	public float _minAlpha = 0.5f;

	public float _maxAlpha = 1f;

	public float _baseFlashTime = 0.5f;

	public float _additionalFlashTime = 0.2f;

	public float _baseOccuranceTime = 4f;

	public float _additionalOccuranceTime = 4f;

	private List<Tk2dRandomFlashAlphaGlow.FlashingSprite> _flashingSprites = new List<Tk2dRandomFlashAlphaGlow.FlashingSprite>();

	/// <summary>
	/// FlashingSprite holds per-sprite flash state that Update changes in place. Because it is a
	/// class, the foreach loop can assign its fields.
	/// </summary>
	private class FlashingSprite
	{
		public FlashingSprite(tk2dSprite aSprite, float aFlashTime, float aOccuranceTime)
		{
			this.sprite = aSprite;
			this.flashTime = aFlashTime;
			this.occuranceTime = aOccuranceTime;
		}

		public tk2dSprite sprite;

		public float flashTime;

		public float flashTimer;

		public float occuranceTime;
	}
}
