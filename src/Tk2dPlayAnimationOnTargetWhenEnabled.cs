/*
 * On each enable, finds every tk2dSpriteAnimator under _animationTarget and switches it to the
 * clip named after its current clip plus _animNameSuffix. With _destroyAnimatorOnEnd set, each
 * animator's GameObject is destroyed when its new clip completes.
 */
using System;
using UnityEngine;

public class Tk2dPlayAnimationOnTargetWhenEnabled : MonoBehaviour
{
	private void OnEnable()
	{
		this._animatedObjects = this._animationTarget.GetComponentsInChildren<tk2dSpriteAnimator>();
		foreach (tk2dSpriteAnimator animator in this._animatedObjects)
		{
			// Each animator needs a current clip. With the suffix "_out", a clip named "idle" is
			// replaced by "idle_out".
			string clipName = animator.CurrentClip.name;
			string newClipName = clipName + this._animNameSuffix;
			animator.Play(newClipName);
			if (this._destroyAnimatorOnEnd)
			{
				animator.AnimationCompleted += this.AnimationCompletedDelegate;
			}
		}
	}

	private void AnimationCompletedDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		// Unsubscribing before the destroy means each animator calls this handler at most once per
		// subscription.
		sprite.AnimationCompleted -= this.AnimationCompletedDelegate;
		if (this._destroyAnimatorOnEnd)
		{
			UnityEngine.Object.Destroy(sprite.gameObject);
		}
	}

	[Tooltip("Iterates through all the children object and to also play the anim.")]
	public GameObject _animationTarget;

	[Tooltip("Add the anim name as a suffix to the currently playing anim")]
	public string _animNameSuffix;

	public bool _destroyAnimatorOnEnd;

	private tk2dSpriteAnimator[] _animatedObjects;
}
