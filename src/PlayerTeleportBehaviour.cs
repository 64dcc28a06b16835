/*
 * A dodge teleport that hides the character, moves its body along a straight line to a point found
 * by physics casts, and shows an out effect at the end. InitiateInternal grants STANDARD immunity,
 * stops the body, enters flying mode and spends energy. ExecuteInternal advances a timer, computes
 * the target once after 0.1 s, interpolates the position and calls Terminate when the timer
 * reaches _transitionTime. The out effect starts _outAnimTime before the end, a time read from the
 * clip in Awake. The behaviour refuses interruption, and TerminateInternal undoes each change made
 * on initiate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerTeleportBehaviour : BaseBehaviour
{
	public GameObject _disableWhileInTransition;
	public GameObject _outEffect;
	public bool _needDirection;

	public float _transitionTime = 0.5f;
	public float _distance;
	public float _energyCost;
	public Vector2 _checkBox = new Vector2(0.1f, 1f);

	Pawn _pawn;
	Vector2 _targetDirection;
	Vector2 _teleportStartPosition;
	Vector2 _teleportEndPosition;

	float _outAnimTime;
	float _transitionTimer;
	bool _calculatedTarget;

	protected override void Awake()
	{
		base.Awake();

		_pawn = _objectRoot.GetComponentInChildren<Pawn>();

		tk2dSpriteAnimationClip clip = _animator.GetClipByName(_animationName + "_E");
		for(int i = 0; i < clip.frames.Length; ++i)
		{
			// _outAnimTime is the time of the first frame carrying a teleportEnd event, or of the
			// last frame if none does: an event on frame 6 at 12 fps gives 0.5 s.
			if(i == clip.frames.Length - 1 || (clip.frames[i].triggerEvent && clip.frames[i].eventInfo.Contains("teleportEnd")))
			{
				_outAnimTime = (float)i / clip.fps;
				break;
			}
		}
	}

	protected override void ExecuteInternal()
	{
		if(_transitionTimer < _transitionTime)
		{
			_transitionTimer += Time.deltaTime;

			if(_calculatedTarget == false)
			{
				// The target is sampled from input 0.1 s in, so the stick can still aim after
				// Dodge is pressed.
				if(_transitionTimer > 0.1f)
				{
					_calculatedTarget = true;
					CalculateTarget();
				}
			}
			else
			{
				// The activeSelf check makes this fire once. Snapping the timer back to the
				// trigger point keeps the remaining time equal to _outAnimTime even if a long
				// frame overshot it.
				if (_transitionTimer >= _transitionTime - _outAnimTime && !_outEffect.activeSelf)
				{
					_outEffect.transform.position = _teleportEndPosition;
					_outEffect.SetActive(true);
					_transitionTimer = _transitionTime - _outAnimTime;
				}

				// Movement starts from the fraction already elapsed: with _transitionTime 0.5 and
				// the target found at 0.12 s, the body jumps straight to 24% of the way.
				_rbProxy.position = Vector2.Lerp(_teleportStartPosition, _teleportEndPosition, Mathf.Clamp01(_transitionTimer / _transitionTime));
			}

			if (_transitionTimer >= _transitionTime)
			{
				Terminate();
			}
		}
	}

	void CalculateTarget()
	{
		Vector2 inputDirection = _manager._controller.GetInputDirection();

		if (inputDirection != Vector2.zero)
		{
			_targetDirection = inputDirection;
		}
		else
		{
			// With no input the last facing is used; if that is also zero, the target is the
			// current position.
			_targetDirection = _lastActiveDirection;
		}

		Vector2 target = _rbProxy.position + _targetDirection.normalized * _distance;
		Vector2 venctor = target - _rbProxy.position;

		int layerMask = 33792;

		bool linecast = true;
		// OverlapArea spans target ± _checkBox; an occupied target skips the linecast and goes
		// straight to the box cast.
		Collider2D targetOverlap = Physics2D.OverlapArea(target + _checkBox, target - _checkBox, layerMask);
		if(targetOverlap == false)
		{
			RaycastHit2D linecastHit = Physics2D.Linecast(_rbProxy.position, target, layerMask);
			linecast = linecastHit.collider != null;
		}

		if(linecast)
		{
			RaycastHit2D boxCast = Physics2D.BoxCast(_rbProxy.position, _checkBox, 0f, venctor.normalized, venctor.magnitude, layerMask);
			if(boxCast.collider != null)
			{
				// The end point is offset from the hit along the surface normal by _checkBox on
				// each axis; if the box cast hits nothing, the full-distance target stays.
				target = boxCast.point + new Vector2(boxCast.normal.x * _checkBox.x, boxCast.normal.y * _checkBox.y);
			}
		}

		_teleportStartPosition = _rbProxy.position;
		_teleportEndPosition = target;
	}

	protected override void InitiateInternal()
	{
		_pawn._damageImmunities.Add(DamageType.STANDARD);
		_manager.physicsManager.ChangeVelocityExternal(Vector2.zero);
		_manager.physicsManager._isFlying = true;
		_transitionTimer = 0f;
		UpdateAnimation();
		_disableWhileInTransition.SetActive(false);
		_calculatedTarget = false;

		_manager._controller.energy -= _energyCost;
	}

	public override bool CanBeInterrupted()
	{
		return false;
	}

	protected override void TerminateInternal()
	{
		_pawn._damageImmunities.Remove(DamageType.STANDARD);
		_manager.physicsManager._isFlying = false;
		_disableWhileInTransition.SetActive(true);
		_outEffect.SetActive(false);
	}

	public override bool CanExecute()
	{
		return _manager._controller.GetButtonDown("Dodge") && _manager._controller.HasEnoughEnergy(_energyCost) && GetDirectionCondition();
	}

	bool GetDirectionCondition()
	{
		if(_needDirection == false)
		{
			return true;
		}
		else
		{
			return _manager._controller.GetInputDirection() != Vector2.zero;
		}
	}
}
