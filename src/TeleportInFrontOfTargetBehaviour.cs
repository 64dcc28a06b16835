/*
 * Plays an "in" animation, then teleports the body to a grounded point just ahead of the closest
 * target's predicted position, then plays an "out" animation before base completion. It runs only
 * off cooldown and when the target is beyond _rangeToTeleport. Animation events toggle the pawn's
 * invulnerability.
 */
using System;
using UnityEngine;

public class TeleportInFrontOfTargetBehaviour : CooldownBehaviour
{
	public string _inAnimation;
	public string _outAnimation;
	public ObjectTarget _targetObject;
	public float _rangeToTeleport = 15f;
	public float _leadTime = 0.5f;
	public float _frontBuffer = 1f;

	Pawn _pawn;

	protected override void Awake()
	{
		base.Awake();
		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
	}

	protected override void InitiateInternal()
	{
		this._animationName = this._inAnimation;

		base.InitiateInternal();

		// With no in-animation, the teleport happens immediately.
		if (this._inAnimation == string.Empty)
		{
			this.AnimationComplete();
		}
	}

	public override bool CanExecute()
	{
		return base.CanExecute() && this.IsDistanceAcceptable();
	}

	protected virtual bool IsDistanceAcceptable()
	{
		GameObject target = this._targetObject.GetClosestTarget(this.transform, float.MaxValue);

		if (target != null)
		{
			float sqDist = (target.transform.position - this.transform.position).sqrMagnitude;

			// Squared comparison; example: a range of 15 needs a squared distance above 225.
			// Returns false when there is no target.
			return sqDist > this._rangeToTeleport * this._rangeToTeleport;
		}

		return false;
	}

	protected Vector2 GetTeleportPoint(float leadOffset, int downMask)
	{
		GameObject target = this._targetObject.GetClosestTarget(this.transform, float.MaxValue);

		var trackerBody = target.GetComponent<Rigidbody2D>();
		Vector2 targetLead = new Vector2(trackerBody.velocity.x, trackerBody.velocity.y) * this._leadTime;

		// Any horizontal lead below _frontBuffer, including all leftward motion, is replaced by
		// plus or minus leadOffset with a random sign.
		if (targetLead.x < _frontBuffer)
		{
			targetLead.x = UnityEngine.Random.value > 0.5f ? leadOffset : -leadOffset;
		}

		var potentialTargetPos = trackerBody.position + targetLead;

		// Pushes the point further along that side by 1 to 3 times _frontBuffer.
		potentialTargetPos += Vector2.right * Mathf.Sign(targetLead.x) * this._frontBuffer * (1 + UnityEngine.Random.value * 2f);

		// A hook-shot surface between the target and the candidate point clamps the point to the
		// hit.
		var leadHit = Physics2D.Linecast(trackerBody.position, potentialTargetPos, GameUtil.GetLayerMaskFromLayer((int)LayerType.HOOK_SHOT));

		Vector2 adjustedPos = leadHit.collider != null ? (Vector2)leadHit.point : potentialTargetPos;

		// Pulls the point back toward the target by _frontBuffer, away from any wall hit.
		adjustedPos -= (adjustedPos - trackerBody.position).normalized * _frontBuffer;

		float y = adjustedPos.y;

		// Drops onto the ground if any is found within 100 units below; otherwise the height is
		// kept.
		var downHit = Physics2D.Linecast(adjustedPos, adjustedPos - Vector2.up * 100f, downMask);

		y = downHit.collider != null ? downHit.point.y : adjustedPos.y;

		// The offset places the collider bottom on the ground; it is zero when the collider is
		// inactive.
		float offset = _manager.physicsManager._bodyCollider.isActiveAndEnabled ? this._manager.physicsManager._bodyCollider.bounds.min.y - this._rbProxy.position.y : 0;

		adjustedPos = new Vector2(adjustedPos.x, y - offset);

		return adjustedPos;
	}

	public override bool CanTurn()
	{
		return false;
	}

	protected override void AnimationComplete()
	{
		if (this._animationName == this._inAnimation)
		{
			// A lead offset of 5 is used whenever the target's horizontal lead is too small.
			Vector2 adjustedPos = this.GetTeleportPoint(5, GameUtil.GetLayerMaskFromLayer((int)LayerType.COLLIDE_PASSTHROUGH_ONLY));

			this._rbProxy.position = adjustedPos;

			// After the name switch, the next completion ends the behaviour through the base
			// class.
			this._animationName = this._outAnimation;
		}
		else
		{
			base.AnimationComplete();
		}
	}

	protected override void EventTriggered(string eventName, string eventArg)
	{
		base.EventTriggered(eventName, eventArg);

		if (eventName == "MakeInvulnerable" && !this._pawn.isInvulnerable)
		{
			this._pawn.isInvulnerable = true;
		}

		if (eventName == "MakeVulnerable")
		{
			this._pawn.isInvulnerable = false;
		}
	}
}
