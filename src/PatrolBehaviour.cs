/*
 * Walks between patrol points without stopping. Each time it picks the point furthest ahead along
 * the last facing direction that is more than _minimumStartDistance away horizontally.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatrolBehaviour : MoveBehaviour
{
	public List<Transform> _patrolPoints = new List<Transform>();
	public float _minimumStartDistance = 10f;

	Transform _currentPatrolPoint;

	protected override void InitiateInternal()
	{
		base.InitiateInternal();

		this.UpdateTargetPoint();
	}

	private void UpdateTargetPoint()
	{
		float maxDist = float.NegativeInfinity;

		foreach (var patrolPoint in this._patrolPoints)
		{
			// The score is positive when the point lies the way the body last faced. Example:
			// facing left (x=-1) with a point 6 units to the left gives 6.
			float dist = (patrolPoint.transform.position.x - this._rbProxy.position.x) * this._lastActiveDirection.x;

			if (dist > maxDist)
			{
				if (Mathf.Abs(this._rbProxy.position.x - patrolPoint.transform.position.x) > this._minimumStartDistance)
				{
					maxDist = dist;
					this._currentPatrolPoint = patrolPoint.transform;
				}
			}
		}
	}

	protected override void ExecuteInternal()
	{
		this._direction = ((Vector2)this._currentPatrolPoint.transform.position - this._rbProxy.position).normalized;

		base.ExecuteInternal();

		// When the body is within two frames of travel of the point along x, the next point is
		// chosen from the current position and facing.
		if (Mathf.Abs(this._currentPatrolPoint.transform.position.x - this._rbProxy.position.x) <= this._speed * Time.deltaTime * 2f)
		{
			this.UpdateTargetPoint();
		}
	}

	public override bool CanExecute()
	{
		return true;
	}
}
