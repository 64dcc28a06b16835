/*
 * One-shot landing behaviour that may run only when the body is grounded, not flying, and was
 * falling at least _requiredVerticalSpeed before physics. On its first grounded frame it either
 * stops the body or keeps only horizontal speed. A CanInterrupt animation event switches its
 * priority to _interuptablePriority until termination restores the original value.
 */
using UnityEngine;

public class DoOnceLandBehaviour : DoOnceBehaviour
{
	public int _interuptablePriority = 8;

	public float _requiredVerticalSpeed;

	private bool _hasReachedGround;

	private int _initialPriority;

	private Vector2 _lastVelocity;

	private string _usedAnimationName;

	public override string animationName
	{
		set
		{
			this._animationName = value;
			this._usedAnimationName = value;
		}
	}

	protected override void Awake()
	{
		this._initialPriority = this._priority;
		this._usedAnimationName = this._animationName;
		base.Awake();
	}

	private void FixedUpdate()
	{
		// Keeps the previous physics step's velocity so ExecuteInternal can compare it with the
		// current one.
		this._lastVelocity = this._rbProxy.velocity;
	}

	protected override void InitiateInternal()
	{
		this._animationName = this._usedAnimationName;
		this._hasReachedGround = false;
		base.InitiateInternal();
	}

	protected override void ExecuteInternal()
	{
		if (!this._hasReachedGround && this._rbProxy.velocity.y >= 0f)
		{
			// A dot product under 0.75 between the old direction and the new velocity means the
			// motion turned or slowed noticeably, so the body is stopped; otherwise the old
			// horizontal speed is kept.
			if (Vector2.Dot(this._lastVelocity.normalized, this._rbProxy.velocity) < 0.75f)
			{
				this._manager.physicsManager.ChangeVelocityExternal(Vector2.zero);
			}
			else
			{
				this._manager.physicsManager.ChangeVelocityExternal(new Vector2(this._lastVelocity.x, 0f));
			}
			this._hasReachedGround = true;
		}
		base.ExecuteInternal();
	}

	protected override void TerminateInternal()
	{
		this._priority = this._initialPriority;
		base.TerminateInternal();
	}

	protected override void EventTriggered(string eventName, string eventArg)
	{
		base.EventTriggered(eventName, eventArg);
		if (eventName == "CanInterrupt")
		{
			this._priority = this._interuptablePriority;
		}
	}

	public override bool CanExecute()
	{
		return base.CanExecute() && this._manager.physicsManager.prePhysicsVelocity.y <= -this._requiredVerticalSpeed && this._manager.physicsManager.isGrounded && !this._manager.physicsManager._isFlying;
	}
}
