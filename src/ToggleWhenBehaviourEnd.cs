/*
 * Enables and disables the listed objects once a behaviour under this object is replaced by
 * another, optionally only for a given animation name. A matching BehaviourChanged event arms the
 * flag, and the first non-matching change afterwards toggles the objects and disarms it.
 */
using UnityEngine;

public class ToggleWhenBehaviourEnd : MonoBehaviour
{
	public string _requiredAnim = string.Empty;
	public GameObject[] _enableGameObjects;
	public GameObject[] _disableGameObjects;
	private BehaviourManager _manager;
	private bool _behaviourStarted;

	void OnEnable()
	{
		_manager = gameObject.GetComponentInParent<BehaviourManager>();
		_manager.BehaviourChanged += TryToggle;
	}

	void OnDisable()
	{
		_manager.BehaviourChanged -= TryToggle;
	}

	void TryToggle(BaseBehaviour newBehaviour)
	{
		// An empty _requiredAnim accepts any animation; consecutive matching behaviours keep the
		// flag armed without toggling.
		if ((_requiredAnim == string.Empty || newBehaviour._animationName == _requiredAnim) && newBehaviour.transform.IsChildOf(gameObject.transform))
		{
			_behaviourStarted = true;
		}
		else if (_behaviourStarted)
		{
			_behaviourStarted = false;
			foreach (GameObject enableGameObject in _enableGameObjects)
			{
				// Destroyed or unset entries are skipped.
				if (enableGameObject)
				{
					enableGameObject.SetActive(true);
				}
			}
			foreach (GameObject disableGameObject in _disableGameObjects)
			{
				if (disableGameObject)
				{
					disableGameObject.SetActive(false);
				}
			}
		}
	}
}
