/*
 * Runs a back-and-forth patrol that starts with an emerging animation. Until that animation
 * completes, a requested turn zeroes _speed instead of turning, and ExecuteInternal restores the
 * randomized speed each tick. Completion switches to the loop animation and allows turning.
 */
using UnityEngine;

public class EmergingBackAndForthBehaviour : BackAndForthBehaviour
{
	public string _inAnim;
	public string _loopAnim;

	public float _speedVariance = 0.2f;

	private bool _canTurn;
	private float _movementSpeed;

	protected override void InitiateInternal ()
	{
		base.InitiateInternal ();

		// For example, speed 4, variance 0.2 and a random value of 0.75 give 4 + 4 × 0.1 = 4.4.
		_movementSpeed = _speed + _speed*Mathf.Lerp(-_speedVariance,_speedVariance,UnityEngine.Random.value);
		_canTurn = false;
		_animationName = _inAnim;
	}

	protected override void ChangeDirection ()
	{
		if (_canTurn)
		{
			base.ChangeDirection ();
		}
		else
		{
			_speed = 0;
		}
	}

	protected override void ExecuteInternal ()
	{
		_speed = _movementSpeed;
		
		base.ExecuteInternal ();
	}

	protected override void TerminateInternal()
	{
		// Restores the speed so a turn blocked during emergence doesn't leave it at zero.
		_speed = _movementSpeed;

		base.TerminateInternal ();
	}

	public override bool CanTurn ()
	{
		return base.CanTurn() && _canTurn;
	}

	protected override void AnimationComplete ()
	{
		if (_animationName == _inAnim)
		{
			_animationName = _loopAnim;
			_canTurn = true;
			_speed = _movementSpeed;
		}
		else
		{
			base.AnimationComplete ();
		}
	}
}
