/*
 * Deactivates every GameObject in _targetsToDisable each time _animator completes a clip. The
 * subscription follows this component's enabled state, so completions while it is disabled are
 * ignored. Reset fills _animator from the first child animator found.
 */
using UnityEngine;

public class Tk2dDisableTargetWhenAnimationDone : MonoBehaviour
{
	private void Reset()
	{
		this._animator = base.GetComponentInChildren<tk2dSpriteAnimator>();
	}

	private void OnEnable()
	{
		this._animator.AnimationCompleted += this.AnimationCompletedDelegate;
	}

	private void OnDisable()
	{
		this._animator.AnimationCompleted -= this.AnimationCompletedDelegate;
	}

	private void AnimationCompletedDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		foreach (GameObject target in this._targetsToDisable)
		{
			target.SetActive(false);
		}
	}

	public tk2dSpriteAnimator _animator;

	public GameObject[] _targetsToDisable;
}
