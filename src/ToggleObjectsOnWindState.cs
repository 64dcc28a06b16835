/*
 * Switches groups of GameObjects to follow the state of an ApplyWindForceZone through its four
 * events, listening only while enabled. The ramping and max-force groups are kept mutually
 * exclusive, and both are switched off when the wind stops. The wind-active group follows the bool
 * from its own event, independently of the other groups.
 */
using UnityEngine;

public class ToggleObjectsOnWindState : MonoBehaviour {
	public ApplyWindForceZone _windForceObject;
	[Tooltip("All other GameObject Lists will be disabled while this one is enabled.")]
	public GameObject[] _enableWhenWindIsRampingUpDown;
	[Tooltip("All other GameObject Lists will be disabled while this one is enabled.")]
	public GameObject[] _enableWhenWindIsAtMaxForce;
	public GameObject[] _enableWhenWindActive;

	void OnEnable ()
	{
		// With no wind zone assigned, no listeners are added, and the groups keep whatever state
		// the scene gave them.
		if(_windForceObject != null)
		{
			_windForceObject._eventWindMaxForce.AddListener(WindMaxForce);
			_windForceObject._eventWindOff.AddListener(WindOff);
			_windForceObject._eventWindRampingUpDown.AddListener(WindRampUpDown);
			_windForceObject._eventWindActive.AddListener(UpdateWindState);
		}
	}

	void OnDisable()
	{
		if(_windForceObject != null)
		{
			_windForceObject._eventWindMaxForce.RemoveListener(WindMaxForce);
			_windForceObject._eventWindOff.RemoveListener(WindOff);
			_windForceObject._eventWindRampingUpDown.RemoveListener(WindRampUpDown);
			_windForceObject._eventWindActive.RemoveListener(UpdateWindState);
		}
	}

	void WindRampUpDown()
	{			
		// Inside these loops, gameObject is the array element, which hides the component's own
		// gameObject property.
		foreach (GameObject gameObject in _enableWhenWindIsRampingUpDown)
		{
			gameObject.SetActive(true);
		}
		foreach (GameObject gameObject in _enableWhenWindIsAtMaxForce)
		{
			gameObject.SetActive(false);
		}			
	}

	void WindOff()
	{		
		foreach (GameObject gameObject in _enableWhenWindIsRampingUpDown)
		{
			gameObject.SetActive(false);
		}
		foreach (GameObject gameObject in _enableWhenWindIsAtMaxForce)
		{
			gameObject.SetActive(false);
		}	
	}
	void WindMaxForce()
	{		
		foreach (GameObject gameObject in _enableWhenWindIsRampingUpDown)
		{
			gameObject.SetActive(false);
		}
		foreach (GameObject gameObject in _enableWhenWindIsAtMaxForce)
		{
			gameObject.SetActive(true);
		}	
	}

	void UpdateWindState(bool state)
	{
		foreach (GameObject gameObject in _enableWhenWindActive)
		{
			gameObject.SetActive(state);
		}	
	}
}
