/*
 * Pulses the alpha of this renderer's material along a sine wave between lowAlpha and highAlpha,
 * each object starting at a random phase, and destroys the material instance it created when
 * destroyed.
 */
using System;
using UnityEngine;

public class FadeInFadeOut : MonoBehaviour
{
	public float lowAlpha;

	public float highAlpha;

	public float pulseSpeed;

	private int initialSinOffset;

	private Material mat;

	private void Start()
	{
		this.mat = base.GetComponent<Renderer>().material;
		this.initialSinOffset = UnityEngine.Random.Range(0, 360);
	}

	private void Update()
	{
		this.mat.color = new Color(this.mat.color.r, this.mat.color.g, this.mat.color.b, Mathf.Lerp(this.lowAlpha, this.highAlpha, 0.5f + Mathf.Sin((float)this.initialSinOffset * 0.017453292f + Time.time * this.pulseSpeed) * 0.5f));
	}

	private void OnDestroy()
	{
		UnityEngine.Object.Destroy(this.mat);
	}
}
