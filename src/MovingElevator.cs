/*
 * Carries grounded physics bodies with a moving platform by copying the platform's vertical speed
 * onto them while they touch it. When a body leaves, it can get a launch boost.
 */
using UnityEngine;

public class MovingElevator : MonoBehaviour {

	public Rigidbody2D _rigidBody;
	public float _jumpModifier = 0.5f;
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.rigidbody != null)
		{
			PhysicsManager manager = coll.rigidbody.GetComponent<PhysicsManager>();
			if(manager != null && manager.isGrounded)
			{
				Vector2 velocity = coll.rigidbody.velocity;
				velocity.y = _rigidBody.velocity.y;
				coll.rigidbody.velocity = velocity;
			}
		}
		
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		if(coll.rigidbody != null)
		{
			PhysicsManager manager = coll.rigidbody.GetComponent<PhysicsManager>();
			if(manager != null && manager.isGrounded)
			{
				Vector2 velocity = coll.rigidbody.velocity;

				// Copies the platform speed only when the body is not rising faster than the
				// platform or is falling just slightly, so a real jump is kept.
				if(velocity.y <= _rigidBody.velocity.y || ( velocity.y <= 0 && velocity.y > -34 * Time.deltaTime * 2 ))
				{
					velocity.y = _rigidBody.velocity.y;
					coll.rigidbody.velocity = velocity;
				}
			}
		}
		
	}

	void OnCollisionExit2D(Collision2D coll)
	{
		if(coll.rigidbody != null)
		{
			PhysicsManager manager = coll.rigidbody.GetComponent<PhysicsManager>();
			if(manager != null)
			{
				// Platform velocity is added, scaled by _jumpModifier, only when the platform
				// rises faster than 1.
				manager.ApplyExternalImpulse( manager.velocity + _rigidBody.velocity * (_rigidBody.velocity.y > 1 ? _jumpModifier : 0) );
			}
		}
	}
}
