/*
 * Follows the closest object of an ObjectTarget using MoveBehaviour's movement. It starts only
 * when that object lies in the band between _minDistance and _distance, and terminates once it
 * leaves. Subclasses can shift the aim point by overriding GetModifiedTargetPoint, while
 * CanExecute tests the unshifted point.
 */
using UnityEngine;

public class MoveTowardTargetBehaviour : MoveBehaviour
{
	public ObjectTarget _target;
	public float _distance;
	public float _minDistance;
	public bool _onlyConsiderXForDistance;
	public bool _alwaysFaceTarget;

	protected override void ExecuteInternal()
	{
		Vector2 target = GetModifiedTargetPoint();

		// The end check comes before moving, so a target leaving the band stops the behaviour on
		// that same step.
		if (CheckEndCondition(target))
		{
			Terminate();
		}
		else
		{
			_direction = GetNewDirection(target);
			base.ExecuteInternal();

			// The base step moves along the steering direction; _alwaysFaceTarget then points the
			// recorded direction straight at the target, which differs when GetNewDirection is
			// overridden.
			if (_alwaysFaceTarget)
			{
				_direction = (target - _rbProxy.position).normalized;
				_lastActiveDirection = _direction;
			}
		}
	}

	protected virtual bool IsOutOfRange(Vector2 followPoint)
	{
		Vector2 deltaPosition = followPoint - _rbProxy.position;
		// In X-only mode the squared horizontal offset is compared against squared limits, e.g. _distance 3
		// allows 3 units.
		float distance = _onlyConsiderXForDistance ? deltaPosition.x * deltaPosition.x : deltaPosition.sqrMagnitude;
		return distance > _distance * _distance || distance < _minDistance * _minDistance;
	}

	protected virtual bool CheckEndCondition(Vector2 followPoint)
	{
		return IsOutOfRange(followPoint);
	}

	protected virtual Vector2 GetModifiedTargetPoint()
	{
		return GetTargetPoint();
	}

	protected virtual Vector2 GetNewDirection(Vector2 closestTarget)
	{
		return (closestTarget - _rbProxy.position).normalized;
	}

	protected virtual Vector2 GetTargetPoint()
	{
		return (Vector2)_target.GetClosestTarget(transform, _distance).transform.position;
	}

	public override bool CanExecute()
	{
		if (_target != null)
		{
			return !IsOutOfRange(GetTargetPoint());
		}
		return false;
	}
}
