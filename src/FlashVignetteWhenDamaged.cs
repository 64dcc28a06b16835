/*
 * Adds a camera vignette setup for _flashTime seconds each time the pawn loses health and is below
 * max health. The camera's CameraVignetteManager is cached in Awake. Each hit adds the setup and
 * schedules its own removal with Invoke, so overlapping hits each add once and remove once.
 */
using System;
using UnityEngine;

public class FlashVignetteWhenDamaged : MonoBehaviour
{
	public Pawn _pawn;
	public float _flashTime;
	public CameraVignetteManager.VignetteSetup _vignetteSetup;
	private bool _isPawnDead;
	private CameraVignetteManager _vignetteManager;

	private void Reset()
	{
		Rigidbody2D rb = base.GetComponentInParent<Rigidbody2D>();
		this._pawn = rb.transform.GetComponentInChildren<Pawn>();
	}

	private void Awake()
	{
		this._vignetteManager = GameUtil.ExplorationCamera.GetComponent<CameraVignetteManager>();
	}

	private void OnEnable()
	{
		if(this._pawn != null)
		{
			this._pawn.ValueChanged += new Action<float, float>(this.FlashVignette);
		}
	}

	private void OnDisable()
	{
		if(this._pawn != null)
		{
			this._pawn.ValueChanged -= new Action<float, float>(this.FlashVignette);
		}
	}

	private void FlashVignette(float healthChange, float newHealth)
	{
		if(newHealth > 0f)
		{
			this._isPawnDead = false;
		}
		if(!this._isPawnDead && healthChange < 0f && this._pawn.health < this._pawn.maxHealth)
		{
			this.EnableVignette();
		}
	}

	private void EnableVignette()
	{
		this._vignetteManager.AddVignetteSetup(this._vignetteSetup);
		base.Invoke("DisableVignette", this._flashTime);
	}

	private void DisableVignette()
	{
		this._vignetteManager.RemoveVignetteSetup(this._vignetteSetup);
	}
}
