/*
 * Destroys _objectToDestroy, or this GameObject when that field is unset, as soon as any one of
 * _animators completes a clip. Start subscribes to each non-null animator. The handler
 * unsubscribes from all of them first, so the destroy happens once.
 */
using System;
using UnityEngine;

public class Tk2dDestroyWhenAnimationDone : MonoBehaviour
{
	private void Start()
	{
		foreach (tk2dSpriteAnimator animator in this._animators)
		{
			if (animator != null)
			{
				animator.AnimationCompleted += this.AnimationCompletedDelegate;
			}
		}
	}

	private void AnimationCompletedDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		foreach (tk2dSpriteAnimator animator in this._animators)
		{
			if (animator != null)
			{
				animator.AnimationCompleted -= this.AnimationCompletedDelegate;
			}
		}
		if (this._objectToDestroy == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(this._objectToDestroy);
		}
	}

	public tk2dSpriteAnimator[] _animators;

	public GameObject _objectToDestroy;
}
