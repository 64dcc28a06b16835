/*
 * Gives input-driven free movement to each PhysicsManager whose rigidbody is inside this trigger.
 * The trigger callbacks keep a list without duplicates, and FixedUpdate steers each member's
 * velocity toward the input direction times _maxSpeed.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreeControlZone : MonoBehaviour {

	public float _maxSpeed;
	public float _acceleration;

	private List<PhysicsManager> _affectedPhysicObject = new List<PhysicsManager>(); 
	

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.attachedRigidbody != null)
		{
			PhysicsManager manager = other.attachedRigidbody.GetComponent<PhysicsManager>();
			if(manager != null && !_affectedPhysicObject.Contains(manager))
			{
				_affectedPhysicObject.Add(manager);
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D other)
	{
		if(other.attachedRigidbody != null)
		{
			PhysicsManager manager = other.attachedRigidbody.GetComponent<PhysicsManager>();
			if(manager != null && _affectedPhysicObject.Contains(manager))
			{
				_affectedPhysicObject.Remove(manager);
			}

		}
	}

	void FixedUpdate()
	{
		foreach(PhysicsManager m in _affectedPhysicObject)
		{
			Vector2 deltaVelocity = GameUtil.Input.GetInputDirection() * _maxSpeed - m.currentVelocity;

			// The change per step is capped at _acceleration times the step time; with
			// acceleration 20 and a 0.02 s step, velocity moves at most 0.4 toward the target.
			m.ChangeVelocityExternal(m.currentVelocity + deltaVelocity.normalized * Mathf.Min( deltaVelocity.magnitude, _acceleration * Time.deltaTime) );
		}
	}
}
