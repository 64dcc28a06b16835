/*
 * Counts only _travelTime, without the random extra, and when it has elapsed schedules DisableSelf
 * after _delayBeforeRetractHooks seconds instead of deactivating at once.
 */
using UnityEngine;

public class FollowStraightLineUntilTimeReachedDelayRetractor : FollowStraightLineUntilTimeReached {

    public float _delayBeforeRetractHooks = 10;

    protected override bool StopFollowingLineCondition() {
        if (_travelTimer < _travelTime) {
            _travelTimer += Time.deltaTime;
            return false;
        }
        
        Invoke("DisableSelf", _delayBeforeRetractHooks);
        return true;
    }

    protected virtual void DisableSelf() {
        gameObject.SetActive(false);
    }
}
