/*
 * Plays _animationName on _animator whenever _behaviourManager raises BehaviourEvent with a value
 * equal to _behaviourEvent. The handler is attached only while this component is enabled. Reset
 * fills _animator from the first child animator.
 */
using UnityEngine;

public class Tk2dPlayAnimationOnBehaviourEvent : MonoBehaviour
{
	private void Reset()
	{
		this._animator = base.GetComponentInChildren<tk2dSpriteAnimator>();
	}

	private void OnEnable()
	{
		this._behaviourManager.BehaviourEvent += this.PlayAnimation;
	}

	private void OnDisable()
	{
		this._behaviourManager.BehaviourEvent -= this.PlayAnimation;
	}

	private void PlayAnimation(BehaviourEventType behaviourEvent)
	{
		if (this._behaviourEvent == behaviourEvent)
		{
			this._animator.Play(this._animationName);
		}
	}

	public tk2dSpriteAnimator _animator;

	public string _animationName;

	public BehaviourManager _behaviourManager;

	public BehaviourEventType _behaviourEvent;
}
