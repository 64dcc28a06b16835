/*
 * Raises an event when one of the listed colliders hits this object's collider or enters its
 * trigger.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class EventOnSpecificCollision : MonoBehaviour 
{
	public UnityEvent _event;
	public List<Collider2D> _colliders = new List<Collider2D>();

	void OnCollisionEnter2D(Collision2D coll)
	{
		TryCollision(coll.collider );
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		TryCollision(other);
	}

	void TryCollision(Collider2D other)
	{
		// Colliders match by reference, and any other collider is ignored.
		if (_colliders.Contains(other))
		{
			_event.Invoke();
		}
	}
}
