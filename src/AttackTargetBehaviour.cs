using UnityEngine;

/// <summary>
/// Attack aimed at the closest target: available off cooldown while a target lies within
/// _attackDistance, it turns to face that target when it starts
/// and ends when its animation completes.
/// </summary>
public class AttackTargetBehaviour : AttackBehaviour
{
	/* Unity Editor Members */

	public ObjectTarget _target;
	public float _attackDistance = 5f;

	/* Behaviour overrides */

	protected override void InitiateInternal()
	{
		GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
		if (target != null)
		{
			Vector2 toTarget = (Vector2)target.transform.position - _rbProxy.position;
			// A target straight above or below keeps the current side.
			if (toTarget.x == 0f)
			{
				toTarget.x = _lastActiveDirection.x * 0.0001f;
			}
			_direction = toTarget.normalized;
			_lastActiveDirection = _direction;
		}

		base.InitiateInternal();
	}

	/* Public Methods */

	public override bool CanExecute()
	{
		return base.CanExecute() && IsTargetInRange();
	}

	protected virtual bool IsTargetInRange()
	{
		if (_target == null)
		{
			return false;
		}

		GameObject target = _target.GetClosestTarget(transform, _attackDistance);
		if (target == null)
		{
			return false;
		}

		// Squared distances avoid a square root.
		float sqrDistance = ((Vector2)target.transform.position - _rbProxy.position).sqrMagnitude;
		return sqrDistance <= _attackDistance * _attackDistance;
	}
}
