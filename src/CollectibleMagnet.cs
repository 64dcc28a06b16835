/*
 * Starts the magnet motion of currency pickups touching this trigger. Any overlapping collider
 * whose attached rigidbody carries CurrencyVelocity gets this speed and acceleration, both on
 * first contact and on every stay callback.
 */
using UnityEngine;

public class CollectibleMagnet : MonoBehaviour
{
	public float                    _magnetSpeed = 23.0f;
	public float                    _magnetAcceleration = 130.0f;

	void OnTriggerStay2D(Collider2D coll)
	{
		TryMagnet(coll);
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		TryMagnet(coll);
	}

	private void TryMagnet(Collider2D coll)
	{
		if (coll.attachedRigidbody == null) return;

		CurrencyVelocity cv = coll.attachedRigidbody.GetComponent<CurrencyVelocity>();
		if (cv == null) return;

		cv.StartMagnet(_magnetSpeed, _magnetAcceleration);
	}
}
