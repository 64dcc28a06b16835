/*
 * Forwards this object's 2D trigger enter and exit messages, with the collider, to the handlers
 * registered on the two ActionDelegate fields.
 */
using UnityEngine;
using System;

public class TriggerEvent : MonoBehaviour {

	public ActionDelegate<Action<Collider2D>> TriggerEnter = new ActionDelegate<Action<Collider2D>>();
	public ActionDelegate<Action<Collider2D>> TriggerLeft = new ActionDelegate<Action<Collider2D>>();

	void OnTriggerEnter2D(Collider2D collider)
	{
		ActionDelegateOverride.Invoke(TriggerEnter, collider);
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		ActionDelegateOverride.Invoke(TriggerLeft, collider);
	}
}
