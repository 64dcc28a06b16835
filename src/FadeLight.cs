/*
 * Fades each listed light from its intensity at enable time to one target intensity. The fade
 * starts after a delay, lasts a set time, and then ends this sequence step.
 */
using UnityEngine;
using System;

public class FadeLight : SequentiableBehaviour {

	[Serializable]
	public class LightStruct
	{
		public Light animatedLight;
		[HideInInspector]
		public float initialIntensity;
	}

	public LightStruct[] _animatedLights;
	public float _targetIntensity = 1;
	public float _fadeTime = 1;
	public float _timeBeforeFade;
	private float _fadeTimer;

	void OnEnable () 
	{
		// Resetting the timer and recapturing intensities here makes each re-enable replay the
		// fade from the lights' current values.
		_fadeTimer = 0;
		InitializeIntensity();
	}

	void LateUpdate() 
	{
		if (_fadeTimer < _timeBeforeFade + _fadeTime)
		{
			_fadeTimer+=Time.deltaTime;
			if (_fadeTimer > _timeBeforeFade)
			{
				// With a delay of 1 and a fade time of 2, a timer of 2 gives a lerp of (2 - 1) / 2
				// = 0.5. Clamping caps the last frame's overshoot at 1.
				float lerpValue = _fadeTimer > _timeBeforeFade ? Mathf.Clamp01((_fadeTimer - _timeBeforeFade) / _fadeTime) : 0;
				UpdateIntensity(lerpValue);
			}
		}
		else
		{
			// Reached once the timer passes delay plus fade time, and taken again on every later
			// frame while enabled.
			EndSequence();
		}
	}

	private void InitializeIntensity()
	{
		for (int lightIndex=0;lightIndex<_animatedLights.Length;lightIndex++)
		{
			_animatedLights[lightIndex].initialIntensity = _animatedLights[lightIndex].animatedLight.intensity;
		}
	}

	private void UpdateIntensity(float lerpValue)
	{
		for (int lightIndex=0; lightIndex<_animatedLights.Length; lightIndex++)
		{
			_animatedLights[lightIndex].animatedLight.intensity 
				= Mathf.Lerp(_animatedLights[lightIndex].initialIntensity, _targetIntensity, lerpValue);
		}
	}
}
