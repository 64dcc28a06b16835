/*
 * Look-at behaviour that calls Terminate on every disable, even when not executing.
 */
using UnityEngine;

public class LookAtUntilDisableBehaviour : LookAtBehaviour {
	
	/* Unity Methods */
	
	protected override void OnDisable() {
		Terminate();
		base.OnDisable();
	}
}
