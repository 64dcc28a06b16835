/*
 * Launches the attached Rigidbody2D once at Start in a random direction, at a random speed between
 * the minimum and maximum fields.
 */
using UnityEngine;

public class ApplyRandomVelocity : MonoBehaviour
{
    public float _minVelocity = 5f;
    public float _maxVelocity = 10f;

    // Use this for initialization
    void Start () 
    {
        // Each component falls between -0.5 and 0.5, so normalizing gives a unit direction.
        Vector2 velocity = new Vector2(0.5f - Random.value, 0.5f - Random.value);
        velocity.Normalize();
        GetComponent<Rigidbody2D>().velocity = velocity * (_minVelocity + ((_maxVelocity - _minVelocity) * Random.value));
    }
}
