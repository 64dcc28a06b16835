/*
 * Lets relayed trigger enters deal collide damage only when the speed of the Rigidbody2D on
 * _rbRoot, sampled each FixedUpdate, has reached _requiredSpeed.
 */
using UnityEngine;

public class SpeedBasedDamageOnCollide : DamageOnCollide
{
	public float _requiredSpeed;

	private float _lastSpeed;

	private void FixedUpdate()
	{
		if ((bool)_rbRoot)
		{
			_lastSpeed = _rbRoot.GetComponent<Rigidbody2D>().velocity.magnitude;
		}
	}

	protected override void InternalRelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
	{
		if (_lastSpeed >= _requiredSpeed)
		{
			base.InternalRelayedOnTriggerEnter2D(other, self);
		}
	}
}
