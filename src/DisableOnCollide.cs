/*
 * Deactivates a target object on any trigger entry and, when _reenableTime is positive,
 * reactivates it that many seconds later through Invoke.
 */
using UnityEngine;

public class DisableOnCollide : BaseOnCollide
{
	public GameObject _objectToDisable;
	public float _reenableTime;

	protected override void InternalRelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
	{
		this._objectToDisable.SetActive(false);
		if(this._reenableTime > 0f)
		{
			base.Invoke("ReenableObject", this._reenableTime);
		}
	}

	private void ReenableObject()
	{
		this._objectToDisable.SetActive(true);
	}
}
