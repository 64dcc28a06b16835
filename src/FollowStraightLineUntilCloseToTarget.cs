using UnityEngine;

/// <summary>
/// Keeps moving while farther than _distance from the target and stops once it is within it.
/// </summary>
public class FollowStraightLineUntilCloseToTarget : FollowStraightLine {

    public float _distance = 10;

    protected override bool StopFollowingLineCondition() {
        // Returning false means keep moving.
        if (Vector2.Distance(transform.position, GetTargetPosition()) > _distance) {

            return false;
        }
        return true;
    }

    protected virtual Vector2 GetTargetPosition() {
        return _target.GetClosestTarget(transform).transform.position;
    }
}
