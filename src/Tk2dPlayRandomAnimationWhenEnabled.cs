/*
 * On each enable, plays a randomly chosen clip from _animList on _animator from frame 0. When
 * _useRandomAnimSpeed is set, it also scales ClipFps by a random factor between _minSpeed and
 * _maxSpeed.
 */
using System;
using UnityEngine;

public class Tk2dPlayRandomAnimationWhenEnabled : MonoBehaviour
{
	private void Start()
	{
		if (this._animList.Length == 0 || this._animator == null)
		{
			// The component disables itself when the list is empty or no animator is set, which
			// stops later OnEnable calls.
			base.enabled = false;
		}
	}

	private void Reset()
	{
		this._animator = base.GetComponentInChildren<tk2dSpriteAnimator>();
	}

	private void OnEnable()
	{
		if (this._animator != null)
		{
			this.GenerateRandomAnimClip();
			this._animator.PlayFromFrame(this._animList[this._randomInt], 0);
			if (this._useRandomAnimSpeed)
			{
				this._animator.ClipFps *= UnityEngine.Random.Range(this._minSpeed, this._maxSpeed);
			}
		}
	}

	private void GenerateRandomAnimClip()
	{
		// The int overload of Random.Range excludes the maximum, so the index stays within
		// _animList.
		this._randomInt = UnityEngine.Random.Range(0, this._animList.Length);
	}

	public tk2dSpriteAnimator _animator;

	public string[] _animList;

	[Space(5f)]
	public bool _useRandomAnimSpeed;

	private int _randomInt;

	public float _minSpeed = 1f;

	public float _maxSpeed = 1.5f;
}
