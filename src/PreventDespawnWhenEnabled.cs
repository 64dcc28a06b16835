/*
 * While enabled, holds one count on the target's MonsterAutoDespawn block counter and releases it
 * on disable, so several such components stack.
 */
using UnityEngine;

public class PreventDespawnWhenEnabled : MonoBehaviour {
	public GameObject _objectToDespawn;
	
	#region MonoBehavior functions
	void OnEnable() {
		MonsterAutoDespawn autoDespawn = _objectToDespawn.GetComponent<MonsterAutoDespawn>();
		if (autoDespawn != null) {
			autoDespawn.preventDespawn++;
		}
	}
	
	void OnDisable() {
		MonsterAutoDespawn autoDespawn = _objectToDespawn.GetComponent<MonsterAutoDespawn>();
		if (autoDespawn != null) {
			autoDespawn.preventDespawn--;
		}
	}
	#endregion
}
