/*
 * Activates a target when a watched object is missing or inactive in the hierarchy. With mirroring
 * on, it also deactivates the target while the watched object is active.
 */
using UnityEngine;

public class EnableWhenOtherObjectIsDisabled : MonoBehaviour 
{
	public GameObject _objectToWatch;
	public GameObject _objectToEnable;
	public bool _alsoDisableWhenActive;

	void Update () 
	{
		if(_objectToWatch == null || !_objectToWatch.activeInHierarchy)
		{
			_objectToEnable.SetActive(true);
			if (!_alsoDisableWhenActive)
			{
				// Without mirroring there is nothing left to track, so this stops updating.
				enabled = false;
			}
		}
		else if (_alsoDisableWhenActive)
		{
			_objectToEnable.SetActive(false);
		}
	}
}
