/*
 * Moves in a straight line until a 2D raycast of _raycastDistance along the object's up, down,
 * left or right axis hits something in _stopingMask. It then deactivates the object and parents it
 * to the collider that was hit. The checks can be delayed by
 * _timeBeforeStartingToCheckEndCondition seconds.
 */
using UnityEngine;

public class FollowStraightLineUntilRaycast : FollowStraightLine {

    public float _raycastDistance = 10;

    public LayerMask _stopingMask;

    public float _timeBeforeStartingToCheckEndCondition = -1;

    private float _endConditionTimer;

    protected override bool StopFollowingLineCondition() {
        // A positive delay first accumulates frame time and skips the raycasts, while a zero or
        // negative delay checks from the first frame.
        if (_timeBeforeStartingToCheckEndCondition > 0 && _endConditionTimer < _timeBeforeStartingToCheckEndCondition) {
            _endConditionTimer += Time.deltaTime;
        } else {
            RaycastHit2D raycastHit = Physics2D.Raycast(transform.position, transform.up, _raycastDistance, _stopingMask);
            RaycastHit2D raycastHit2 = Physics2D.Raycast(transform.position, -transform.up, _raycastDistance, _stopingMask);
            RaycastHit2D raycastHit3 = Physics2D.Raycast(transform.position, -transform.right, _raycastDistance, _stopingMask);
            RaycastHit2D raycastHit4 = Physics2D.Raycast(transform.position, transform.right, _raycastDistance, _stopingMask);
            // Hits are tested in the order up, down, left, right, so the first of these wins when
            // several rays collide.
            if (raycastHit.collider != null) {
                gameObject.SetActive(false);
                transform.parent = raycastHit.collider.transform;
                return true;
            } else if (raycastHit2.collider != null) {
                gameObject.SetActive(false);
                transform.parent = raycastHit2.collider.transform;
                return true;
            } else if (raycastHit3.collider != null) {
                gameObject.SetActive(false);
                transform.parent = raycastHit3.collider.transform;
                return true;
            } else if (raycastHit4.collider != null) {
                gameObject.SetActive(false);
                transform.parent = raycastHit4.collider.transform;
                return true;
            }
        }

        return false;
    }
}
