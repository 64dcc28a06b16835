using UnityEngine;

/// <summary>
/// Slides a spline follower along its spline so that, seen from _aimOrigin (this transform when
/// empty), it points toward the closest target: each frame the progress whose position lies in the
/// target's direction is searched over _samples steps, and the follower moves toward it by at most
/// _aimSpeed progress per second (at once when _aimSpeed is not positive).
/// </summary>
public class AimSplineObjectOnTarget : MonoBehaviour
{
	public ObjectTarget _target;
	public FollowSplineProgress _splineFollower;
	public Transform _aimOrigin;
	public float _aimSpeed = 1f;
	public int _samples = 32;
	// Progress set on enable; a negative value keeps the follower where it is.
	public float _initialProgress = -1f;

	private void OnEnable()
	{
		if (_initialProgress >= 0f)
		{
			_splineFollower.progress = _initialProgress;
		}
	}

	private void Update()
	{
		GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
		if (target == null)
		{
			return;
		}

		Vector2 origin = (_aimOrigin != null ? _aimOrigin : transform).position;
		Vector2 toTarget = (Vector2)target.transform.position - origin;
		if (toTarget.sqrMagnitude == 0f)
		{
			return;
		}
		toTarget.Normalize();

		float desired = FindAimProgress(origin, toTarget);
		float current = _splineFollower.progress;
		if (_aimSpeed > 0f)
		{
			_splineFollower.progress = Mathf.MoveTowards(current, desired, _aimSpeed * Time.deltaTime);
		}
		else
		{
			_splineFollower.progress = desired;
		}
	}

	/// <summary>
	/// The sampled progress whose point, seen from origin, is best aligned with direction; the
	/// point nearest the current progress wins a tie.
	/// </summary>
	private float FindAimProgress(Vector2 origin, Vector2 direction)
	{
		int samples = Mathf.Max(1, _samples);
		float current = _splineFollower.progress;
		float best = current;
		float bestDot = float.NegativeInfinity;
		for (int i = 0; i <= samples; i++)
		{
			float progress = (float)i / samples;
			Vector2 offset = _splineFollower.GetSplineProgressPosition(progress) - origin;
			if (offset.sqrMagnitude == 0f)
			{
				continue;
			}

			float dot = Vector2.Dot(offset.normalized, direction);
			if (dot > bestDot + 0.0001f || (Mathf.Abs(dot - bestDot) <= 0.0001f && Mathf.Abs(progress - current) < Mathf.Abs(best - current)))
			{
				bestDot = dot;
				best = progress;
			}
		}
		return best;
	}
}
