/*
 * Plays the clips named in _animQueue one after another each time the component is enabled.
 * OnEnable resets the index, subscribes to completion and starts the first clip, and every
 * completion starts the next one. After the last clip, completions do nothing until the next
 * enable.
 */
using UnityEngine;

public class Tk2dPlayQueuedAnimationWhenEnabled : MonoBehaviour
{
	private void Reset()
	{
		this._animator = base.GetComponentInChildren<tk2dSpriteAnimator>();
	}

	private void OnEnable()
	{
		this._currentIndex = 0;
		this._animator.AnimationCompleted += this.AnimationCompletedDelegate;
		this.StartNewAnim();
	}

	private void OnDisable()
	{
		this._animator.AnimationCompleted -= this.AnimationCompletedDelegate;
	}

	private void StartNewAnim()
	{
		if (this._currentIndex < this._animQueue.Length)
		{
			this._animator.PlayFromFrame(this._animQueue[this._currentIndex], 0);
			this._currentIndex++;
		}
	}

	private void AnimationCompletedDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		this.StartNewAnim();
	}

	public tk2dSpriteAnimator _animator;

	public string[] _animQueue;

	private int _currentIndex;
}
