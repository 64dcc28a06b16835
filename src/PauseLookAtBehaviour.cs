/*
 * Waits a randomised duration while turning toward the closest target, and starts only when
 * grounded.
 */
using UnityEngine;

public class PauseLookAtBehaviour : CooldownBehaviour
{
	public ObjectTarget _target;
	public float _duration;
	public float _randomExtraDuration;

	public bool _stretchAnimationToMatchLength;
	public float _deccelerationSpeed = 70;

	protected override void InitiateInternal()
	{
		float duration = _duration + Random.value * _randomExtraDuration;
		Invoke("Terminate", duration);

		if (_stretchAnimationToMatchLength)
		{
			tk2dSpriteAnimationClip clip = _animator.GetClipByName(_animationName + "_E");
			// Sets the "_E" clip's frame rate so its frames span the duration, e.g. 12 frames over
			// 2 s play at 6 fps.
			clip.fps = clip.frames.Length / duration;
		}

		base.InitiateInternal();
	}

	protected override void ExecuteInternal()
	{
		GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
		// _direction is the raw, unnormalised offset to the target.
		_direction = (Vector2)(target.transform.position - transform.position);

		base.ExecuteInternal();
	}

	public override bool CanExecute()
	{
		return base.CanExecute() && _manager.physicsManager.isGrounded;
	}

	protected override void TerminateInternal()
	{
		CancelInvoke("Terminate");

		base.TerminateInternal();
	}
}
