/*
 * A pause that also requires the closest target to be within _distanceToBeInRange, or beyond it
 * when _canExecuteIfTargetClose is false.
 */
using UnityEngine;

public class RangePauseBehaviour : PauseBehaviour
{
	public ObjectTarget _targetInRange;
	public float _distanceToBeInRange = 25;

	public bool _canExecuteIfTargetClose = true;

	public override bool CanExecute()
	{
		return base.CanExecute() && CheckRange();
	}

	protected virtual bool CheckRange()
	{
		GameObject target = _targetInRange.GetClosestTarget(transform, float.MaxValue);

		// Squared distances are compared, so the default 25 becomes 625; a target exactly 25 away
		// counts as close.
		float distance = (target.transform.position - transform.position).sqrMagnitude;

		if (_canExecuteIfTargetClose)
		{
			return distance <= _distanceToBeInRange * _distanceToBeInRange;
		}

		return distance > _distanceToBeInRange * _distanceToBeInRange;
	}
}
