/*
 * On each enable, restarts _animator's default clip from frame 0. When _useRandomAnimSpeed is set,
 * it multiplies ClipFps by a random factor between _minSpeed and _maxSpeed.
 */
using System;
using UnityEngine;

public class Tk2dPlayAnimationWhenEnabled : MonoBehaviour
{
	private void Reset()
	{
		this._animator = base.GetComponentInChildren<tk2dSpriteAnimator>();
	}

	private void OnEnable()
	{
		if (this._animator != null)
		{
			this._animator.PlayFromFrame(this._animator.DefaultClip, 0);
			if (this._useRandomAnimSpeed)
			{
				this._animator.ClipFps *= UnityEngine.Random.Range(this._minSpeed, this._maxSpeed);
			}
		}
	}

	public tk2dSpriteAnimator _animator;

	public bool _useRandomAnimSpeed;

	public float _minSpeed = 1f;

	public float _maxSpeed = 1.5f;
}
