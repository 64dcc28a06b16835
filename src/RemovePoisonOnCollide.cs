/*
 * While a collider stays in this trigger, finds the Rigidbody2D above it and calls
 * StopEffect(true) on each ActivateOnDamage under that body whose _damageType equals POISON
 * exactly, not merely contains it.
 */
using UnityEngine;

public class RemovePoisonOnCollide : MonoBehaviour
{
	private void OnTriggerStay2D(Collider2D other)
	{
		Rigidbody2D componentInParent = other.GetComponentInParent<Rigidbody2D>();
		if (componentInParent != null)
		{
			ActivateOnDamage[] componentsInChildren = componentInParent.GetComponentsInChildren<ActivateOnDamage>();
			foreach (ActivateOnDamage activateOnDamage in componentsInChildren)
			{
				if (activateOnDamage._damageType == DamageType.POISON)
				{
					activateOnDamage.StopEffect(true);
				}
			}
		}
	}
}
