/*
 * Moves in a straight line for _travelTime plus a random extra of up to _travelRandomTime seconds,
 * then disables _endCollider if one is set and deactivates the object.
 */
using UnityEngine;

public class FollowStraightLineUntilTimeReached : FollowStraightLine {

    public float _travelTime = 10;

    public float _travelRandomTime;

    public BoxCollider2D _endCollider;

    protected float _travelTimer;

    private float _travelTimeInternal;

    // Use this for initialization
    protected override void Start () {
        base.Start();
        // Computed after base.Start, so each instance gets its own travel time.
        _travelTimeInternal = _travelTime + Random.value * _travelRandomTime;
    }

    protected override bool StopFollowingLineCondition() {
        if (_travelTimer < _travelTimeInternal) {
            _travelTimer += Time.deltaTime;
            return false;
        }
        
        if (_endCollider != null) {
            _endCollider.enabled = false;
        }
        gameObject.SetActive(false);
        return true;
    }
}
