/*
 * Fades this object's tk2dSprite from its color at Start to the same color with alpha scaled by
 * _finalAlpha, over _fadeTime seconds. It then pins the final color and disables any
 * Tk2dColorManager on the sprite, so that manager cannot ease the color back toward baseColor.
 * Finally it disables itself.
 */
using UnityEngine;

public class Tk2dFadeOverTime : MonoBehaviour
{
	private void Start()
	{
		this._sprite = base.GetComponent<tk2dSprite>();
		this._initialColor = (this._finalColor = this._sprite.color);
		// _finalAlpha is a multiplier: a starting alpha of 0.8 with _finalAlpha 0.5 ends at 0.4.
		this._finalColor.a = this._finalAlpha * this._initialColor.a;
	}

	private void Update()
	{
		if (this._fadeTimer < this._fadeTime)
		{
			this._sprite.color = Color.Lerp(this._initialColor, this._finalColor, this._fadeTimer / this._fadeTime);
			this._fadeTimer += Time.deltaTime;
		}
		else
		{
			this._sprite.color = this._finalColor;
			Tk2dColorManager colorManager = this._sprite.GetComponent<Tk2dColorManager>();
			if (colorManager != null)
			{
				colorManager.enabled = false;
			}
			base.enabled = false;
		}
	}

	public float _finalAlpha;

	private tk2dSprite _sprite;

	private Color _initialColor;

	private Color _finalColor;

	private float _fadeTimer;

	public float _fadeTime = 5f;
}
