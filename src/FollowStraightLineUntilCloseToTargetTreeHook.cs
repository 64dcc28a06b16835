using UnityEngine;

/// <summary>
/// On reaching the target, schedules its own deactivation and spawns new hook branches from the
/// target's growing point.
/// </summary>
public class FollowStraightLineUntilCloseToTargetTreeHook : FollowStraightLineUntilCloseToTarget {
    private bool _stopFollowingLine;

    public float _timeBeforeDisable = 3;

    public float _randomTimeToDisable = 3;

    protected override bool StopFollowingLineCondition() {
        if (Vector2.Distance(transform.position, GetTargetPosition()) <= _distance && !IsInvoking("DisableSelf")) {
            // Runs on every frame within range, but only one delayed DisableSelf call is
            // queued at a time.
            Invoke("DisableSelf", _timeBeforeDisable + Random.value * _randomTimeToDisable);
        }
        // Keeps moving until DisableSelf has run.
        return _stopFollowingLine;
    }

    void DisableSelf() {
        _target.gameObject.SetActive(true);
        // Requires a HookGrowingPoint on the target object.
        _target.gameObject.GetComponent<HookGrowingPoint>().Spawn();
        _stopFollowingLine = true;
        gameObject.SetActive(false);
    } 
}
