/*
 * On enable, reactivates, deactivates or flips each listed object according to the force options,
 * which are checked in that order.
 */
using UnityEngine;

public class SequenceToggleOnEnable : SequentiableBehaviour
{
	public GameObject[] _gameObjects;

	public bool _forceToggleOn;

	public bool _forceToggleOff;

	public bool _onlyToggleOnce;

	private void OnEnable()
	{
		GameObject[] gameObjects = _gameObjects;
		foreach (GameObject gameObject in gameObjects)
		{
			if (_forceToggleOn)
			{
				// Deactivating first makes an already active object run its enable callbacks
				// again.
				gameObject.SetActive(false);
				gameObject.SetActive(true);
			}
			else if (_forceToggleOff)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(!gameObject.activeSelf);
			}
		}
		if (_onlyToggleOnce)
		{
			base.enabled = false;
		}
	}
}
