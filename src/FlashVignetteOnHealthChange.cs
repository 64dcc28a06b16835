/*
 * Listens to the pawn's health changes while enabled and, on a loss that doesn't leave the pawn at
 * max health, picks hurt vignettes by the remaining health fraction.
 */
using System;
using UnityEngine;

public class FlashVignetteOnHealthChange : MonoBehaviour
{
	public Pawn _pawn;
	private bool _isPawnDead;
	[Range(0.01f, 0.5f)]
	public float _closeToDeathThreshold = 0.2f;

	private void Reset()
	{
		Rigidbody2D rb = base.GetComponentInParent<Rigidbody2D>();
		this._pawn = rb.transform.GetComponentInChildren<Pawn>();
	}

	private void OnEnable()
	{
		if(this._pawn != null)
		{
			// A fresh delegate for the same method removes correctly in OnDisable, because
			// delegate equality compares the target and the method.
			this._pawn.ValueChanged += new Action<float, float>(this.OnHealthChange);
		}
	}

	private void OnDisable()
	{
		if(this._pawn != null)
		{
			this._pawn.ValueChanged -= new Action<float, float>(this.OnHealthChange);
		}
	}

	private void OnHealthChange(float healthChange, float newHealth)
	{
		if(newHealth > 0f)
		{
			this._isPawnDead = false;
		}
		if(!this._isPawnDead && healthChange < 0f && newHealth != this._pawn.maxHealth)
		{
			// Uses the pawn's current health rather than newHealth. Above 0.5 only HURT_1 shows,
			// between the threshold and 0.5 HURT_2 shows, and at or below the threshold HURT_2 and
			// HURT_3 both show. With a threshold of 0.2, 30 of 100 health gives 0.3 and shows
			// HURT_2 alone, while 15 of 100 adds HURT_3.
			float healthPercentage = this._pawn.health / this._pawn.maxHealth;
			if(healthPercentage > 0.5f)
			{
				GameUtil.VignetteManager.ShowVignette(VignetteManager.VignetteType.HURT_1);
				GameUtil.VignetteManager.HideVignette(VignetteManager.VignetteType.HURT_2);
				GameUtil.VignetteManager.HideVignette(VignetteManager.VignetteType.HURT_3);
			}
			else if(healthPercentage <= 0.5f && healthPercentage > this._closeToDeathThreshold)
			{
				GameUtil.VignetteManager.HideVignette(VignetteManager.VignetteType.HURT_1);
				GameUtil.VignetteManager.ShowVignette(VignetteManager.VignetteType.HURT_2);
				GameUtil.VignetteManager.HideVignette(VignetteManager.VignetteType.HURT_3);
			}
			else if(healthPercentage <= this._closeToDeathThreshold)
			{
				GameUtil.VignetteManager.HideVignette(VignetteManager.VignetteType.HURT_1);
				GameUtil.VignetteManager.ShowVignette(VignetteManager.VignetteType.HURT_2);
				GameUtil.VignetteManager.ShowVignette(VignetteManager.VignetteType.HURT_3);
			}
		}
	}
}
