/*
 * Scrubs the exploration camera's parent Animator from 0 toward a maximum normalized time over a
 * fade duration. It then freezes the animator and deactivates this object, and enabling it again
 * restarts the fade.
 */
using UnityEngine;

public class CorruptionCameraFadeInController : MonoBehaviour
{
	[Tooltip("Value between 0 and 1")]
	public float _maxIntensity;				//Value between 0 and 1
	public float _fadeTime;

	
	private Animator _animator;
	private bool _isInitialized = false;
	private bool _delayUpdate = false;
	private float _currentTime;
	private float _currentFadeTime;

	void Start()
	{
		_isInitialized = true;
		StartEffect();
	}

	private void StartEffect()
	{
		if(_animator == null)
		{
			_animator = GameUtil.ExplorationCamera.transform.GetComponentInParent<Animator>();
		}

		_animator.Play("CorruptionActive", 0, 0.0f);
		_currentTime = 0.0f;
		_currentFadeTime = 0.0f;
		// The next Update returns early, so timing starts a frame after the restart.
		_delayUpdate = true;
	}

	void OnEnable()
	{
		if(_isInitialized)
		{
			StartEffect();
		}
	}

	void Update()
	{
		if(_delayUpdate)
		{
			_delayUpdate = false;
			return;
		}

		if(_currentFadeTime <= 1.0f)
		{
			_currentTime += Time.deltaTime;
			// For example, a fade time of 2 with 1 second elapsed gives 0.5, which puts the
			// animator at half of _maxIntensity.
			_currentFadeTime = _currentTime / _fadeTime;
			float animValue = Mathf.Lerp(0.0f, _maxIntensity, _currentFadeTime);
			_animator.Play("CorruptionActive", -1, animValue);
		}
		else
		{
			_animator.Play("CorruptionActive", -1, _maxIntensity);
			_animator.speed = 0.0f;
			gameObject.SetActive(false);
		}
	}
}
