/*
 * Deactivates this GameObject when _animator finishes a clip. The handler is added once in Start
 * and never removed, so it stays attached across later enables.
 */
using UnityEngine;

public class Tk2dDisableWhenAnimationDone : MonoBehaviour
{
	private void Reset()
	{
		this._animator = base.GetComponentInChildren<tk2dSpriteAnimator>();
	}

	private void Start()
	{
		this._animator.AnimationCompleted += this.AnimationCompletedDelegate;
	}

	private void AnimationCompletedDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		base.gameObject.SetActive(false);
	}

	public tk2dSpriteAnimator _animator;
}
