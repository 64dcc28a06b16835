/*
 * When LateBehaviourChanged reports a behaviour under this object whose animation matches
 * _requiredAnim, or any behaviour when it is empty, enables _enableGameObjects and then disables
 * _disableGameObjects.
 */
using UnityEngine;

public class ToggleWhenBehaviourStart : MonoBehaviour
{
	public string _requiredAnim = string.Empty;
	public GameObject[] _enableGameObjects;
	public GameObject[] _disableGameObjects;
	private BehaviourManager _manager;

	void OnEnable()
	{
		_manager = gameObject.GetComponentInParent<BehaviourManager>();
		_manager.LateBehaviourChanged += TryToggle;
	}

	void OnDisable()
	{
		_manager.LateBehaviourChanged -= TryToggle;
	}

	void TryToggle(BaseBehaviour newBehaviour)
	{
		if (_requiredAnim == string.Empty || newBehaviour._animationName == _requiredAnim)
		{
			if (newBehaviour.transform.IsChildOf(gameObject.transform))
			{
				foreach (GameObject enableGameObject in _enableGameObjects)
				{
					enableGameObject.SetActive(true);
				}
				// Disabling runs after enabling, so an object in both lists ends inactive.
				foreach (GameObject disableGameObject in _disableGameObjects)
				{
					disableGameObject.SetActive(false);
				}
			}
		}
	}
}
