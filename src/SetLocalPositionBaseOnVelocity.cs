/*
 * Each physics step, places this object a fixed distance along the body's velocity direction. The
 * sign of that distance sets whether it leads or trails. The offset is mirrored to follow the sign
 * of the body's scale.
 */
using UnityEngine;

public class SetLocalPositionBaseOnVelocity : MonoBehaviour
{
    // how far the lead point is
    public float _leadDistance = -0.85f;

    public Rigidbody2D _rigidBody;

    void FixedUpdate()
    {
        // Skipped when stationary, so the last offset stays and a zero vector is never normalized.
        if (_rigidBody.velocity.sqrMagnitude > 0)
        {
            Vector2 newPoint = _rigidBody.velocity.normalized * _leadDistance;
            transform.localPosition = new Vector3( newPoint.x * Mathf.Sign( _rigidBody.transform.localScale.x ), newPoint.y * Mathf.Sign(_rigidBody.transform.localScale.y), transform.localPosition.z );
        }
    }
}
