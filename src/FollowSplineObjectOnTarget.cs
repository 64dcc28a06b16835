/*
 * Each frame, moves a spline follower's progress toward the spot nearest the closest target using
 * a local search in fixed steps; OnEnable can set a starting progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowSplineObjectOnTarget : MonoBehaviour
{
	public ObjectTarget _target;

	public FollowSplineProgress _splineFollower;

	public float _initialProgress = -1f;

	public float _iterationStep = 0.001f;

	public bool _considerX = true;

	public bool _considerY = true;

	private void OnEnable()
	{
	    if (_initialProgress >= 0f)
	    {
	        this._splineFollower.progress = _initialProgress;
	    }
	}

	private void Update()
	{
		// One step is tried each way; each improvement queues a step one _iterationStep further
		// out, so with step 0.001 a better +0.001 leads to trying +0.002, until distance stops
		// falling.
		Queue<float> steps = new Queue<float>();
		steps.Enqueue(this._iterationStep);
		steps.Enqueue(-this._iterationStep);
		var closestTarget = this._target.GetClosestTarget(base.transform, float.MaxValue);
		if (closestTarget == null)
		{
			return;
		}
		Vector2 position = closestTarget.transform.position;
		float bestSqrDistance = Mathf.Abs(Vector2.SqrMagnitude((Vector2)base.transform.position - position));
		float progress = this._splineFollower.progress;
		float bestProgress = progress;
		while (steps.Count > 0)
		{
			float step = steps.Dequeue();
			float trialProgress = progress + step;
			// The follower clamps progress to 0..1, so trials past an end give no closer distance
			// and the search stops there.
			this._splineFollower.progress = trialProgress;
			float sqrDistance = Mathf.Abs(Vector2.SqrMagnitude((Vector2)base.transform.position - position));
			if (sqrDistance < bestSqrDistance)
			{
				bestProgress = trialProgress;
				bestSqrDistance = sqrDistance;
				steps.Enqueue(step + Mathf.Sign(step) * this._iterationStep);
			}
		}
		this._splineFollower.progress = bestProgress;
	}
}
