/*
 * Keeps a Rigidbody2D wandering around its starting velocity, which Start records as a fixed
 * heading; ChangeDirection then applies that heading rotated by a random angle and reschedules
 * itself with Invoke at a random delay until OnDestroy cancels it.
 */
using UnityEngine;

public class PseudoRandomVelocity : MonoBehaviour {

	//==========================================
	// - Fields
	//==========================================
    
    public float 	  _minDirectionChangeTime = 0.2f;
    public float 	  _maxDirectionChangeTime = 1f;
    public float 	  _maxAngleVariation = 50f;

	Vector2 	  _directingVelocity;

	//==========================================
	// - Methods
	//==========================================

    void Start()
    {
        _directingVelocity = GetComponent<Rigidbody2D>().velocity;

        ChangeDirection();
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    void ChangeDirection()
    {
        // Random.value of 0.25 with a variation of 50 gives (0.5 - 0.25) * 2 * 50 = +25 degrees
        // about the Z axis.
        GetComponent<Rigidbody2D>().velocity = (Quaternion.AngleAxis((0.5f - Random.value)*2f*_maxAngleVariation, Vector3.forward) * _directingVelocity);

        Invoke("ChangeDirection",  Mathf.Lerp(_minDirectionChangeTime, _maxDirectionChangeTime, Random.value));
    }
}
