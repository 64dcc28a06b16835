/*
 * Chases the followed target while staying within _leashDistance of an anchor: the center object
 * if set, otherwise the position recorded in Start. OnEnable snaps onto the center object, and
 * each Update steps at most _speed·dt toward the clamped goal in the x-y plane only.
 */
using UnityEngine;

public class LeashTowardsObject : MonoBehaviour
{
    public ObjectTarget _followObject;

    public float   _leashDistance = 2;
    public Transform _centerObject;
    public float   _speed = 1;

    Vector2 _initialPosition;

    public float speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    void OnEnable()
    {
        if (_centerObject != null)
        {
            transform.position = _centerObject.transform.position;
        }
    }

    void Start()
    {
        _initialPosition = transform.position;
    }

    void Update()
    {
        GameObject closestTarget = null;
        if (_followObject)
        {
            closestTarget = _followObject.GetClosestTarget(transform);
        }
        if (closestTarget)
        {
            Rigidbody2D followRigidBody = _followObject.GetClosestTarget(transform).GetComponent<Rigidbody2D>();

            // MoveTowards clamps the goal onto the leash: anchor (0,0), target (5,0) and leash 2
            // give (2,0); a target within range is used as is.
            Vector2 closestPoint = Vector2.MoveTowards(_centerObject == null ? _initialPosition : (Vector2)_centerObject.position, followRigidBody.position, _leashDistance);

            Vector3 targetPosition = (Vector3)closestPoint - transform.position;

            targetPosition.z = 0;
            transform.position += targetPosition.normalized * Mathf.Min(targetPosition.magnitude, _speed * Time.deltaTime);
        }
    }
}
