/*
 * Inverts the base test: active when at least _distance away, boundary included.
 */
using UnityEngine;

public class EnableIfFarToTarget : EnableIfCloseToTarget
{
	protected override bool Condition()
	{
		return Vector2.Distance(GetTargetPosition(), _target.GetClosestTarget(this.transform, float.MaxValue).transform.position) >= _distance;
	}
}
