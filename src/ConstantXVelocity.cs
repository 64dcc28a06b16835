/*
 * Keeps the Rigidbody2D moving horizontally at the x speed it had at Start, and zeroes its
 * vertical speed every physics step.
 */
using UnityEngine;

public class ConstantXVelocity : MonoBehaviour
{
    public Rigidbody2D _rigidbody;
    private float _initialVelocity;

    void Start()
    {
        _initialVelocity = _rigidbody.velocity.x;
    }
    
    void FixedUpdate()
    {
        _rigidbody.velocity = new Vector2(_initialVelocity, 0f);
    }
}
