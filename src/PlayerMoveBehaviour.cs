/*
 * Drives ground movement from the horizontal stick axis and picks which animation plays. Update
 * turns the input's x into a unit direction. InitiateInternal picks a turn, intro or loop
 * animation from the current velocity and the time since the last termination. ExecuteInternal
 * swaps to the turn animation when input opposes velocity, and AnimationComplete moves any
 * non-loop clip on to the loop. Gravity scale is multiplied by 4 on initiate and divided by 4 on
 * terminate, so the two calls must stay paired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;

public class PlayerMoveBehaviour : MoveBehaviour
{
	public string _inAnimation;
	public string _loopAnimation;
	public string _changeDirectionAnimation;
	public List<AnimationOverride> _inAnimationOverrides = new List<AnimationOverride>();

	float _lastExecutionTime;

	protected override void InitiateInternal()
	{
		base.InitiateInternal();
		_rbProxy.gravityScale *= 4f;

		float timeSinceLastExecution = Time.timeSinceLevelLoad - _lastExecutionTime;
		// Sliding faster than 0.2 with input pointing against the velocity (negative dot) starts
		// with the turn animation; below that speed the velocity direction is ignored.
		if (Mathf.Abs(_rbProxy.velocity.x) > 0.2f && Vector2.Dot(_direction.normalized, _rbProxy.velocity.normalized) < 0)
		{
			_animationName = _changeDirectionAnimation;
		}
		else if(timeSinceLastExecution > 0.2f)
		{
			AnimationOverride animationOverride = null;
			if (_manager._lastBehaviour != null)
			{
				// The override lookup keys on the previous behaviour's animation, so the intro can
				// depend on which behaviour ran before.
				animationOverride = _inAnimationOverrides.Find(p => p.fromAnimationName == _manager._lastBehaviour._animationName);
			}

			_animationName = animationOverride != null ? animationOverride.overrideAnimationName : _inAnimation;
		}
		else
		{
			_animationName = _loopAnimation;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		if(_isExecuting)
		{
			Terminate();
		}
	}

	protected override void ExecuteInternal()
	{
		// A zero vector normalizes to zero, so standing still gives a dot of 0 and never triggers
		// the turn; the check is also skipped while the intro animation plays.
		if(Vector2.Dot(_direction.normalized, _rbProxy.velocity.normalized) < -0.25f && _animationName != _inAnimation)
		{
			if (_animationName == _changeDirectionAnimation)
			{
				_restartAnim = true;
			}

			_animationName = _changeDirectionAnimation;
		}

		base.ExecuteInternal();
	}

	protected override void TerminateInternal()
	{
		_rbProxy.gravityScale /= 4f;

		_lastExecutionTime = Time.timeSinceLevelLoad;
		base.TerminateInternal();
	}

	void Update()
	{
		_direction = new Vector2(_manager._controller.GetInputDirection().x, 0f);
		if (_direction.sqrMagnitude != 0)
		{
			_direction.Normalize();
		}
	}

	protected override void AnimationComplete()
	{
		if (_animationName != _loopAnimation)
		{
			_animationName = _loopAnimation;
		}
		else
		{
			base.AnimationComplete();
		}
	}

	public void ChangeAnimationOverride(string fromAnimation, string overrideAnimation)
	{
		// Only an existing entry is edited; an unknown fromAnimation is ignored rather than added.
		AnimationOverride find = _inAnimationOverrides.Find(p => p.fromAnimationName == fromAnimation);
		if(find != null)
		{
			find.overrideAnimationName = overrideAnimation;
		}
	}
}
