/*
 * Activates a set of objects while the manager's current behaviour lies under this object, and
 * deactivates them on the first change to a behaviour elsewhere. It subscribes in Awake and
 * unsubscribes on destroy, so it listens even while disabled.
 */
using UnityEngine;

public class EnableWhenBehaviourActive : MonoBehaviour {
	
	/* Members */
	
	private BehaviourManager _manager;
	public GameObject[] _enableGameObjects;

	private bool _behaviourStarted;

	private void Awake() {
		_manager = GetComponentInParent<BehaviourManager>();
		_manager.BehaviourChanged += TryToggle;
	}

	private void OnDestroy() {
		_manager.BehaviourChanged -= TryToggle;
	}

	/* Methods */

	private void TryToggle(BaseBehaviour newBehaviour) {
		if(newBehaviour.transform.IsChildOf(gameObject.transform)) {
			_behaviourStarted = true;
			
			foreach(GameObject go in _enableGameObjects) {
				go.SetActive(true);
			}
		}
		else {
			// The flag keeps unrelated changes from deactivating objects this never turned on.
			if(_behaviourStarted) {
				_behaviourStarted = false;
				
				foreach(GameObject go in _enableGameObjects) {
					go.SetActive(false);
				}
			}
		}
	}
}
