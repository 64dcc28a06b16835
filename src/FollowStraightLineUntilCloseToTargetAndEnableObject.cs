/*
 * Stops the straight-line move once the object is within _distance of the target, and activates
 * _objectToEnable on every frame it is in range.
 */
using UnityEngine;

public class FollowStraightLineUntilCloseToTargetAndEnableObject : FollowStraightLineUntilCloseToTarget {

    public GameObject _objectToEnable;

    protected override bool StopFollowingLineCondition() {
        if (Vector2.Distance(transform.position, GetTargetPosition()) > _distance) {
            return false;
        }
        _objectToEnable.SetActive(true);
        return true;
    }

    void DisableSelf() {
        gameObject.SetActive(false);
    }
}
