/*
 * Switches two groups of objects on the state of a set of blocker objects, then, in play mode,
 * destroys whichever targets ended up inactive. EnableObjectIfRequired computes the condition,
 * shows _objectToEnable when it holds and _objectToDisable when it doesn't, and cleans up. The
 * cleanup nulls both arrays, so once it has run, from either that call or Start, later calls
 * return at the first check.
 */
using UnityEngine;

public class MultiBlockersConditional : MonoBehaviour
{
	public GameObject[] _requiredBlockers;
	public GameObject[] _objectToEnable;
	public GameObject[] _objectToDisable;
	private bool shouldEnable = false;
	public bool _useAndOperator = true;
	
	void Start ()
	{
		Cleanup();
	}
	
	public void EnableObjectIfRequired()
	{
		if (_requiredBlockers == null || (_objectToEnable == null && _objectToDisable == null))
		{
			return;
		}

		// AND needs every blocker active, so an empty array yields true; OR needs one, so an empty
		// array yields false.
		if (_useAndOperator)
		{
			shouldEnable = true;
			foreach (GameObject blocker in _requiredBlockers)
			{
				if (!blocker.activeSelf)
				{
					shouldEnable = false;
				}
			}
		}
		else
		{
			shouldEnable = false;
			foreach (GameObject blocker in _requiredBlockers)
			{
				if (blocker.activeSelf)
				{
					shouldEnable = true;
					break;
				}
			}
		}
		foreach (GameObject objectToEnable in _objectToEnable)
		{
			if (objectToEnable != null)
			{
				objectToEnable.SetActive(shouldEnable);
			}
			else
			{
				Debug.LogWarning("Multiblocker " + gameObject.name + " has null object");
			}
		}
		foreach (GameObject objectToDisable in _objectToDisable)
		{
			if (objectToDisable != null)
			{
				objectToDisable.SetActive(!shouldEnable);
			}
			else
			{
				Debug.LogWarning("Multiblocker " + gameObject.name + " has null object");
			}
		}

		Cleanup();
	}

	void Cleanup()
	{
		if (_requiredBlockers == null || (_objectToEnable == null && _objectToDisable == null))
		{
			return;
		}

		if (Application.isPlaying)
		{
			foreach (GameObject objectToEnable in _objectToEnable)
			{
				if (objectToEnable != null && !objectToEnable.activeSelf)
				{
					Destroy(objectToEnable);
				}
			}

			foreach (GameObject objectToDisable in _objectToDisable)
			{
				if (objectToDisable != null && !objectToDisable.activeSelf)
				{
					Destroy(objectToDisable);
				}
			}

			_objectToEnable = null;
			_objectToDisable = null;
		}
	}
}
