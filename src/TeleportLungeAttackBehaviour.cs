/*
 * A lunge attack that teleports first. On start the body is flying and held still. "StartTeleport"
 * moves it to a random offset around the target's predicted position. "StartMoving" hides the pawn
 * and disables the sprite animator, then schedules IsTeleporting, which restores both, clears
 * flying and lets the base lunge run.
 */
using System;
using UnityEngine;

public class TeleportLungeAttackBehaviour : LungeAttackBehaviour
{
	public float _leadTime = 1;
	public float _randomEnableCooldown = 5f;
	public float _delayBeforeMovingAfterTeleport = -1f;
	private bool _isTeleporting;
	private float _moveAfterTeleportTimer;

	/// <summary>
	/// Left empty so animation selection waits until Teleport calls the base version.
	/// </summary>
	protected override void SelectAnimationName()
	{
	}

	protected override void InitiateInternal()
	{
		this._isTeleporting = true;
		this._manager.physicsManager._isFlying = true;
		base.InitiateInternal();
	}

	protected override void TerminateInternal()
	{
		this._manager.physicsManager._isFlying = false;
		base.TerminateInternal();
	}

	void Teleport()
	{
		base.SelectAnimationName();

		var tracker = this._target.GetClosestTarget(this.transform, float.MaxValue).GetComponent<Rigidbody2D>();

		var leadPos = tracker.position + this._leadTime * tracker.GetComponent<Rigidbody2D>().velocity;

		var randomDir = new Vector2();
		// Each axis offset is the base attack distance plus or minus _attackRandomness of that
		// distance, with a random sign. Example: distance 10 and randomness 0.2 give 8 to 12 units
		// either way.
		randomDir.x = (this._horizontalAttackDistance + Mathf.Lerp(-this._horizontalAttackDistance * this._attackRandomness, this._horizontalAttackDistance * this._attackRandomness, UnityEngine.Random.value)) * Mathf.Sign(0.5f - UnityEngine.Random.value);
		randomDir.y = (this._verticalAttackDistance + Mathf.Lerp(-this._verticalAttackDistance * this._attackRandomness, this._verticalAttackDistance * this._attackRandomness, UnityEngine.Random.value)) * Mathf.Sign(0.5f - UnityEngine.Random.value);

		// A hook-shot surface between the target and the chosen point places the body at the hit
		// instead.
		var rayResult = Physics2D.Linecast(tracker.position, leadPos + randomDir, GameUtil.GetLayerMaskFromLayer((int)LayerType.HOOK_SHOT));

		if (rayResult.collider == null)
		{
			this._rbProxy.position = leadPos + randomDir;
		}
		else
		{
			this._rbProxy.position = rayResult.point;
		}

		// Faces the predicted position; the vector is not normalized.
		this._direction = leadPos - this._rbProxy.position;
		this._lastActiveDirection = this._direction;

		this._manager.physicsManager.ChangeVelocityExternal(Vector2.zero);
	}

	protected override void ExecuteInternal()
	{
		if (!this._isTeleporting)
		{
			base.ExecuteInternal();
		}
		else
		{
			// While teleporting, velocity is forced to zero every frame.
			this._manager.physicsManager.ChangeVelocityExternal(Vector2.zero);
		}
	}

	protected override bool AttackCanExecute()
	{
		return true;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Adds up to _randomEnableCooldown seconds to the cooldown timer on enable, which staggers
		// first use.
		this._cooldownTimer += UnityEngine.Random.value * this._randomEnableCooldown;
	}

	protected override void EventTriggered(string eventName, string eventArg)
	{
		if (eventName == "StartMoving")
		{
			// IsTeleporting is called by name after _delayBeforeMovingAfterTeleport seconds.
			this.Invoke("IsTeleporting", this._delayBeforeMovingAfterTeleport);
			_sprite.gameObject.GetComponent<tk2dSpriteAnimator>().enabled = false;
			if (this._pawn && this._pawn.gameObject)
			{
				this._pawn.gameObject.SetActive(false);
			}
		}

		if (eventName == "StartTeleport")
		{
			Teleport();
		}
		// Base event handling runs after this class's own handling.
		base.EventTriggered(eventName, eventArg);
	}
	private void IsTeleporting()
	{

		if (this._pawn && this._pawn.gameObject)
		{
			this._pawn.gameObject.SetActive(true);
		}
		this._isTeleporting = false;
		this._manager.physicsManager._isFlying = false;
		_sprite.gameObject.GetComponent<tk2dSpriteAnimator>().enabled = true;
	}
}
