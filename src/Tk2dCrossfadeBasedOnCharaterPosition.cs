/*
 * Combines the position fade of Tk2dFadeSpriteBasedOnCharacterPosition with a two-sprite crossfade
 * through the first crossfade sprite's collection. The base LateUpdate reads the camera and object
 * positions and calls this override of ChangeOpacity. That override sets the alpha of
 * _spritesToFade, then advances the crossfade, scaling both crossfade sprites by the same opacity.
 * The crossfade timers advance only inside that call, so the crossfade pauses on frames where the
 * two positions are equal.
 */
using System;
using UnityEngine;

public class Tk2dCrossFadeBasedOnCharaterPosition : Tk2dFadeSpriteBasedOnCharacterPosition
{
	private void Start()
	{
		this._initialColor = this._firstCrossfadeSprite.color;
		this._finalColor = this._initialColor;
		this._finalColor.a = 0f;
		// The random phase can span the whole collection, and it is worked off one _fadeTime per
		// call in CalculateCrossfade.
		this._fadeTimer = UnityEngine.Random.value * this._fadeTime * this._firstCrossfadeSprite.Collection.spriteDefinitions.Length;
		this._firstCrossfadeSprite.gameObject.SetActive(true);
		this._secondCrossfadeSprite.gameObject.SetActive(true);
		this.ChangeOpacity();
		this.ChangeIndex();
	}

	public override void ChangeOpacity()
	{
		// Together, the two clauses pass whenever the positions differ and _fullFadeOffset is
		// positive.
		if ((this._currentTargetPosition > this._currentPosition && this._fullFadeOffset > 0f) || (this._currentTargetPosition < this._currentPosition && this._fullFadeOffset > 0f))
		{
			// Lerp clamps the ratio. With an offset of 4, an object at 10 and a target at 8 gives
			// 0.5, while a target above the object gives 0.
			this.opacity = Mathf.Lerp(0f, 1f, (this._currentPosition - this._currentTargetPosition) / this._fullFadeOffset);
			foreach (tk2dBaseSprite sprite in this._spritesToFade)
			{
				Color color = sprite.color;
				color.a = this.opacity;
				sprite.color = color;
			}
			this.CalculateCrossfade();
		}
	}

	private void CalculateCrossfade()
	{
		this._fadeTimer += Time.deltaTime;
		if (this._fadeTimer > this._fadeTime)
		{
			this.ChangeIndex();
			this._fadeTimer -= this._fadeTime;
		}
		Color firstColor = Color.Lerp(this._initialColor, this._finalColor, this._fadeTimer / this._fadeTime);
		Color secondColor = Color.Lerp(this._finalColor, this._initialColor, this._fadeTimer / this._fadeTime);
		// Both crossfade alphas are multiplied by the position opacity, so both sprites vanish
		// together when the opacity is 0.
		firstColor.a *= this.opacity;
		secondColor.a *= this.opacity;
		// The fade-in ramp counts only frames that reach this method, so it stalls along with the
		// crossfade.
		if (this._fadeInTimer < this._fadeInTime)
		{
			firstColor.a *= this._fadeInTimer / this._fadeInTime;
			secondColor.a *= this._fadeInTimer / this._fadeInTime;
			this._fadeInTimer += Time.deltaTime;
		}
		this._firstCrossfadeSprite.color = firstColor;
		this._secondCrossfadeSprite.color = secondColor;
	}

	private void ChangeIndex()
	{
		this._firstCrossfadeSprite.SetSprite(this._nextIndex % this._firstCrossfadeSprite.Collection.spriteDefinitions.Length);
		this._secondCrossfadeSprite.SetSprite((this._nextIndex + 1) % this._firstCrossfadeSprite.Collection.spriteDefinitions.Length);
		this._nextIndex++;
		// With 3 definitions, the pairs run (0,1), (1,2), (2,0) and then repeat.
		if (this._nextIndex >= this._firstCrossfadeSprite.Collection.spriteDefinitions.Length)
		{
			this._nextIndex = 0;
		}
	}

	private void Reset()
	{
		tk2dSprite[] childSprites = base.GetComponentsInChildren<tk2dSprite>();
		// The fields are filled only when there are at least three child sprites, using the first
		// two.
		if (childSprites.Length > 2)
		{
			this._firstCrossfadeSprite = childSprites[0];
			this._secondCrossfadeSprite = childSprites[1];
		}
	}

	public tk2dSprite _firstCrossfadeSprite;

	public tk2dSprite _secondCrossfadeSprite;

	public float _fadeInTime;

	private Color _initialColor;

	private Color _finalColor;

	private int _nextIndex;

	private float _fadeTimer;

	private float _fadeInTimer;

	public float _fadeTime = 1f;
}
