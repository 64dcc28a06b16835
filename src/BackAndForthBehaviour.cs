using UnityEngine;

/// <summary>
/// Walks left and right at _speed, turning around when the wall sensor on the side it walks
/// toward touches something. It starts toward the current facing and is always available, so it
/// serves as a fallback.
/// </summary>
public class BackAndForthBehaviour : MoveBehaviour
{
	/* Behaviour overrides */

	protected override void InitiateInternal()
	{
		_direction = new Vector2(WalkSide(), 0f);

		base.InitiateInternal();
	}

	protected override void ExecuteInternal()
	{
		if (IsBlocked(WalkSide()))
		{
			ChangeDirection();
		}

		_direction = new Vector2(WalkSide(), 0f);

		base.ExecuteInternal();
	}

	public override bool CanExecute()
	{
		return true;
	}

	/* Methods */

	/// <summary>
	/// Turns around: the walk goes on toward the other side.
	/// </summary>
	protected virtual void ChangeDirection()
	{
		_lastActiveDirection = new Vector2(-WalkSide(), 0f);
		_direction = _lastActiveDirection;
	}

	protected virtual bool IsBlocked(float side)
	{
		PhysicsManager physics = _manager.physicsManager;
		// A missing sensor never blocks (the physics manager reports a missing one as touching).
		if (side > 0f)
		{
			return physics._wallRightCollider != null && physics.isTouchingRightWall;
		}
		return physics._wallLeftCollider != null && physics.isTouchingLeftWall;
	}

	private float WalkSide()
	{
		return _lastActiveDirection.x < 0f ? -1f : 1f;
	}
}
