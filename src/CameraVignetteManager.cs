/*
 * Blends a VignetteAndChromaticAberration effect toward the setup on top of a stack. Awake pushes
 * the effect's starting values as the bottom entry. Each push, and each removal of the top entry,
 * snapshots the current intensity and colour as the blend start and restarts the timer. Update
 * then lerps from what is on screen to the new top, over that setup's override time or _lerpTime.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System;
using System.Collections.Generic;

public class CameraVignetteManager : MonoBehaviour
{
	[Serializable]
	public class VignetteSetup
	{
		public float intensity;
		public Color color;
		/// <summary>
		/// A negative value means _lerpTime is used.
		/// </summary>
		public float lerpTimeOverride = -1.0f;

		public VignetteSetup (float aIntensity, Color aColor, float aLerpTimeOverride)
		{
			intensity = aIntensity;
			color = aColor;
			lerpTimeOverride = aLerpTimeOverride;
		}
	}

	public float _lerpTime = 0.2f;

	float _timer;
	VignetteAndChromaticAberration _vignette;
	VignetteSetup _startLerpSetup;

	List <VignetteSetup> _vignetteStack = new List<VignetteSetup> ();

	void Awake ()
	{
		_vignette = GetComponent<VignetteAndChromaticAberration> ();

		_vignetteStack.Add (new VignetteSetup (_vignette.intensity, _vignette.vignetteColor, -1.0f));

		UpdateStartLerpSetup ();

		_timer = _lerpTime;
	}

	void Update ()
	{
		VignetteSetup currentLerpToSetup = _vignetteStack [_vignetteStack.Count - 1];

		float lerpTime = currentLerpToSetup.lerpTimeOverride >= 0.0f ? currentLerpToSetup.lerpTimeOverride : _lerpTime;

		// The check runs before the increment, so the last step reaches a ratio at or above 1,
		// which Lerp clamps to the exact target. A zero time sets the target in one step.
		if ( _timer <= lerpTime )
		{
			_timer += Time.deltaTime;

			float lerpRatio = lerpTime > 0.0f ? _timer / lerpTime : 1.0f;

			_vignette.intensity = Mathf.Lerp ( _startLerpSetup.intensity, currentLerpToSetup.intensity, lerpRatio );
			_vignette.vignetteColor = Color.Lerp ( _startLerpSetup.color, currentLerpToSetup.color, lerpRatio );
		}
	}

	void UpdateStartLerpSetup ()
	{
		_startLerpSetup = new VignetteSetup (_vignette.intensity, _vignette.vignetteColor, 0.0f);
		_timer = 0.0f;
	}

	public void AddVignetteSetup ( VignetteSetup newSetup )
	{
		UpdateStartLerpSetup ( );

		_vignetteStack.Add ( newSetup );
	}

	public void RemoveVignetteSetup ( VignetteSetup setup )
	{
		VignetteSetup lastSetup = _vignetteStack[_vignetteStack.Count - 1];

		bool isRemovingLastElement = setup == lastSetup;

		_vignetteStack.Remove ( setup );

		// no need to change the start lerp setup if we are not editing the last element
		if ( isRemovingLastElement ) 
		{
			UpdateStartLerpSetup ( );
		}
	}

	public bool ContainsSetup ( VignetteSetup setup )
	{
		return _vignetteStack.Contains ( setup );
	}
}
