/*
 * Cycles two overlaid sprites through every definition in the first sprite's collection,
 * crossfading between them. Over each _fadeTime step, the first sprite fades from its starting
 * color to transparent while the second fades in. ChangeIndex gives the pair consecutive
 * definitions and advances _nextIndex with wraparound. A separate _fadeInTime ramp scales both
 * alphas up from zero when the effect starts.
 */
using System;
using UnityEngine;

public class Tk2dCrossfadeAnimation : MonoBehaviour
{
	private void Reset()
	{
		tk2dSprite[] childSprites = base.GetComponentsInChildren<tk2dSprite>();
		// The fields are filled only when there are at least three child sprites, and the first
		// two found are taken.
		if (childSprites.Length > 2)
		{
			this._firstSprite = childSprites[0];
			this._secondSprite = childSprites[1];
		}
	}

	private void Start()
	{
		this._initialColor = this._firstSprite.color;
		this._finalColor = this._initialColor;
		this._finalColor.a = 0f;
		// The random phase can reach several _fadeTime lengths. Update subtracts only one
		// _fadeTime per frame, so a large start steps ChangeIndex on successive frames until the
		// timer falls below _fadeTime.
		this._fadeTimer = UnityEngine.Random.value * this._fadeTime * this._firstSprite.Collection.spriteDefinitions.Length;
		this._firstSprite.gameObject.SetActive(true);
		this._secondSprite.gameObject.SetActive(true);
		// Update runs once here to set both colors for the random phase, and ChangeIndex then
		// assigns the next pair of definitions.
		this.Update();
		this.ChangeIndex();
	}

	private void Update()
	{
		this._fadeTimer += Time.deltaTime;
		if (this._fadeTimer > this._fadeTime)
		{
			this.ChangeIndex();
			this._fadeTimer -= this._fadeTime;
		}
		Color firstColor = Color.Lerp(this._initialColor, this._finalColor, this._fadeTimer / this._fadeTime);
		// The two lerps mirror each other, so their alphas sum to the initial alpha. At t = 0.25
		// with an initial alpha of 1, the first sprite has 0.75 and the second 0.25.
		Color secondColor = Color.Lerp(this._finalColor, this._initialColor, this._fadeTimer / this._fadeTime);
		if (this._fadeInTimer < this._fadeInTime)
		{
			firstColor.a *= this._fadeInTimer / this._fadeInTime;
			secondColor.a *= this._fadeInTimer / this._fadeInTime;
			this._fadeInTimer += Time.deltaTime;
		}
		this._firstSprite.color = firstColor;
		this._secondSprite.color = secondColor;
	}

	private void ChangeIndex()
	{
		this._firstSprite.SetSprite(this._nextIndex % this._firstSprite.Collection.spriteDefinitions.Length);
		this._secondSprite.SetSprite((this._nextIndex + 1) % this._firstSprite.Collection.spriteDefinitions.Length);
		this._nextIndex++;
		// With 4 definitions, _nextIndex goes 0, 1, 2, 3 and back to 0, so the pairs shown are
		// (0,1), (1,2), (2,3) and (3,0).
		if (this._nextIndex >= this._firstSprite.Collection.spriteDefinitions.Length)
		{
			this._nextIndex = 0;
		}
	}

	public tk2dSprite _firstSprite;

	public tk2dSprite _secondSprite;

	public float _fadeInTime;

	private Color _initialColor;

	private Color _finalColor;

	private int _nextIndex;

	private float _fadeTimer;

	private float _fadeInTimer;

	public float _fadeTime = 1f;
}
