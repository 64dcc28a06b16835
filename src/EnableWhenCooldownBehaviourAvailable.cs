/*
 * Each frame, keeps _gameObject active exactly while the cooldown behaviour is off cooldown.
 */
using UnityEngine;

public class EnableWhenCooldownBehaviourAvailable : MonoBehaviour {
	
	/* Unity Editor Members */

	public CooldownBehaviour _behaviour;
	public GameObject _gameObject;

	/* Unity Methods */
	
	private void Update() {
		_gameObject.SetActive(!_behaviour.isOnCooldown);
	}
}
