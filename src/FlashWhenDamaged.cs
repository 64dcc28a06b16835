/*
 * Tints a tk2d sprite to _flashColor when its pawn loses health, then fades it back to the
 * sprite's base color over _animationTime in LateUpdate. Flags choose whether only the alpha, only
 * the RGB, or the whole color flashes. Colors are written only while the sprite's renderer is
 * enabled. If the flash ends while the renderer is hidden, the reset waits for the first frame it
 * is visible again.
 */
using System;
using UnityEngine;

public class FlashWhenDamaged : MonoBehaviour
{
	public Color _flashColor;
	public float _animationTime;
	public bool _onlyChangeAlpha;
	public bool _onlyChangeColor;
	public Pawn _pawn;
	private bool _isFlashing;
	private float _animationTimer;
	private bool _updateNextTimeMeshRendererIsEnabled;
	private tk2dSprite _sprite;

	private void Awake()
	{
		this._sprite = base.GetComponent<tk2dSprite>();
		// With no assigned pawn, it searches under the parent Rigidbody2D and disables itself if
		// either the rigidbody or the pawn is missing.
		if(!this._pawn)
		{
			Rigidbody2D rb = base.GetComponentInParent<Rigidbody2D>();
			if(!rb)
			{
				base.enabled = false;
				return;
			}
			this._pawn = rb.transform.GetComponentInChildren<Pawn>();
			if(!this._pawn)
			{
				base.enabled = false;
				return;
			}
		}
		// Starting the timer at full length makes LateUpdate treat the flash as finished until
		// StartFlash resets it.
		this._animationTimer = this._animationTime;
	}

	private void OnEnable()
	{
		this._pawn.ValueChanged += new Action<float, float>(this.StartFlash);
		this._animationTimer = this._animationTime;
	}

	private void OnDisable()
	{
		if(this._pawn)
		{
			this._pawn.ValueChanged -= new Action<float, float>(this.StartFlash);
		}
		if(this._isFlashing)
		{
			// Stopping mid-flash restores the base color at once, so the sprite isn't left tinted.
			this._sprite.color = this._sprite.baseColor;
			this._updateNextTimeMeshRendererIsEnabled = false;
		}
	}

	private void LateUpdate()
	{
		if(this._isFlashing)
		{
			if(this._animationTimer < this._animationTime)
			{
				this._animationTimer += Time.deltaTime;
				// Example: an _animationTime of 0.2 with a deltaTime of 0.05 gives fractions of
				// 0.25, 0.5, 0.75 and 1.0 over four frames, moving from the flash color to the
				// base color.
				if(this._sprite.CachedRenderer.enabled)
				{
					if(this._onlyChangeAlpha)
					{
						this._sprite.color = Color.Lerp(new Color(this._sprite.baseColor.r, this._sprite.baseColor.g, this._sprite.baseColor.b, this._flashColor.a), this._sprite.baseColor, this._animationTimer / this._animationTime);
					}
					else if(this._onlyChangeColor)
					{
						// Keeps the sprite's current alpha on both ends, so only the RGB fades.
						this._sprite.color = Color.Lerp(new Color(this._flashColor.r, this._flashColor.g, this._flashColor.b, this._sprite.color.a), new Color(this._sprite.baseColor.r, this._sprite.baseColor.g, this._sprite.baseColor.b, this._sprite.color.a), this._animationTimer / this._animationTime);
					}
					else
					{
						this._sprite.color = Color.Lerp(this._flashColor, this._sprite.baseColor, this._animationTimer / this._animationTime);
					}
				}
			}
			else
			{
				if(this._sprite.CachedRenderer.enabled)
				{
					if(this._onlyChangeColor)
					{
						this._sprite.color = new Color(this._sprite.baseColor.r, this._sprite.baseColor.g, this._sprite.baseColor.b, this._sprite.color.a);
					}
					else
					{
						this._sprite.color = this._sprite.baseColor;
					}
				}
				this._isFlashing = false;
			}
			// Records whether the renderer was hidden this frame, so the branch below can restore
			// the color once the sprite shows again.
			this._updateNextTimeMeshRendererIsEnabled = !this._sprite.CachedRenderer.enabled;
		}
		else if(this._updateNextTimeMeshRendererIsEnabled)
		{
			if(this._sprite.CachedRenderer.enabled)
			{
				if(this._onlyChangeColor)
				{
					this._sprite.color = new Color(this._sprite.baseColor.r, this._sprite.baseColor.g, this._sprite.baseColor.b, this._sprite.color.a);
				}
				else
				{
					this._sprite.color = this._sprite.baseColor;
				}
				this._updateNextTimeMeshRendererIsEnabled = false;
			}
		}
	}

	private void StartFlash(float healthChange, float newHealth)
	{
		if(healthChange < 0f && this._pawn.health < this._pawn.maxHealth)
		{
			if(this._onlyChangeAlpha)
			{
				this._sprite.color = new Color(this._sprite.baseColor.r, this._sprite.baseColor.g, this._sprite.baseColor.b, this._flashColor.a);
			}
			else if(this._onlyChangeColor)
			{
				this._sprite.color = new Color(this._flashColor.r, this._flashColor.g, this._flashColor.b, this._sprite.color.a);
			}
			else
			{
				this._sprite.color = this._flashColor;
			}
			this._animationTimer = 0f;
			this._isFlashing = true;
		}
	}
}
