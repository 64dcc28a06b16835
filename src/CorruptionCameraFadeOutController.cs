/*
 * Winds the exploration camera's corruption animation back to zero over _fadeOutTime seconds and
 * then switches its own object off. Start and each later OnEnable call StartEffect, which records
 * the animator's current normalized time as the starting point; Update skips one frame, then moves
 * the CorruptionInactive state from that point toward zero.
 */
using UnityEngine;

public class CorruptionCameraFadeOutController : MonoBehaviour
{
	public float _fadeOutTime;
	
	private Animator _animator;
	
	private bool _isInitialized;
	private bool _delayUpdate;

	private float _startingIntensity;
	private float _currentFadeOutTime;

	// Use this for initialization
	void Start () 
	{
		_isInitialized = true;
		StartEffect();
	}

	void StartEffect()
	{
		if(_animator == null)
			_animator = GameUtil.ExplorationCamera.transform.GetComponentInParent<Animator>();

		_startingIntensity = _animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

		_animator.speed = 1;
		_currentFadeOutTime = 0;
		_delayUpdate = true;
	}

	void OnEnable()
	{
		if(_isInitialized)
		{
			StartEffect();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_delayUpdate)
		{
			_delayUpdate = false;
			return;
		}

		if(_currentFadeOutTime <= _fadeOutTime)
		{
			_currentFadeOutTime += Time.deltaTime;

			// Example: starting at 0.8 with _fadeOutTime 2, after 1 second the state is placed at
			// 0.4.
			float intensity = Mathf.Lerp( _startingIntensity, 0, _currentFadeOutTime / _fadeOutTime ); 

			_animator.Play("CorruptionInactive", -1, intensity);
		}
		else
		{
			_animator.Play("CorruptionInactive", 0, 0);
			gameObject.SetActive(false);
		}

	}
}
