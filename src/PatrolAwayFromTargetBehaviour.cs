/*
 * Moves toward the patrol point that lies furthest past the closest target, on the same side of
 * the target as this body, and ends the move on arrival. It can run only while the target's height
 * relative to this object is inside the configured window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PatrolAwayFromTargetBehaviour : MoveBehaviour
{
	public ObjectTarget _target;
	public List<Transform> _patrolPoints = new List<Transform>();
	public float _minimumStartDistance = 10f;
	public float _minYDifference = -1f;
	public float _maxYDifference = 7f;
	Transform _currentPatrolPoint;

	protected override void InitiateInternal()
	{
		base.InitiateInternal();

		GameObject target = _target.GetClosestTarget(this.transform, float.MaxValue);

		float maxDist = float.NegativeInfinity;

		foreach (var patrolPoint in this._patrolPoints)
		{
			// Projects the point's offset from the target onto the body's side of the target.
			// Example: body at x=5 and target at x=0 give sign +1, so a point at x=12 scores 12
			// and a point at x=-8 scores -8.
			float dist = (patrolPoint.transform.position.x - target.transform.position.x) * Mathf.Sign(this._rbProxy.position.x - target.transform.position.x);

			if (dist > maxDist)
			{
				// Points within _minimumStartDistance of the body horizontally are skipped, so a
				// point next to the body is not chosen as the goal.
				if (Mathf.Abs(this._rbProxy.position.x - patrolPoint.transform.position.x) > this._minimumStartDistance)
				{
					maxDist = dist;
					this._currentPatrolPoint = patrolPoint.transform;
				}
			}
		}

		// If no point has been chosen, a random one from the list is used.
		if (this._currentPatrolPoint == null)
		{
			this._currentPatrolPoint = _patrolPoints[UnityEngine.Random.Range(0, _patrolPoints.Count)];
		}
	}

	protected override void ExecuteInternal()
	{
		this._direction = ((Vector2)this._currentPatrolPoint.transform.position - this._rbProxy.position).normalized;

		base.ExecuteInternal();

		// Arrival is checked on x only, with a tolerance of two frames of travel at the current
		// speed.
		if (Mathf.Abs(this._currentPatrolPoint.transform.position.x - this._rbProxy.position.x) <= this._speed * Time.deltaTime * 2f)
		{
			this.Terminate();
		}
	}

	public override bool CanExecute()
	{
		float dY = this._target.GetClosestTarget(this.transform, float.MaxValue).transform.position.y - this.transform.position.y;

		// Both height bounds are exclusive.
		return dY > this._minYDifference && dY < this._maxYDifference;
	}
}
