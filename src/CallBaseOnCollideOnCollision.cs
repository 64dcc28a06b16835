/*
 * Forwards this object's 2D collision enter, stay and exit callbacks to the BaseOnCollide
 * component on the same object, so solid contacts reach its trigger handling.
 */
using UnityEngine;

public class CallBaseOnCollideOnCollision : MonoBehaviour
{
	private BaseOnCollide _baseOnCollide;
	void Awake()
	{
		_baseOnCollide = GetComponent<BaseOnCollide>();
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		// Passes the other body's collider first and BaseOnCollide's own collider second, the same
		// order used for all three relays.
		_baseOnCollide.RelayedOnTriggerEnter2D(other.collider, _baseOnCollide.GetComponent<Collider2D>());
	}
	void OnCollisionExit2D(Collision2D other)
	{
		_baseOnCollide.RelayedOnTriggerExit2D(other.collider, _baseOnCollide.GetComponent<Collider2D>());
	}

	void OnCollisionStay2D(Collision2D other)
	{
		_baseOnCollide.RelayedOnTriggerStay2D(other.collider, _baseOnCollide.GetComponent<Collider2D>());
	}
}
