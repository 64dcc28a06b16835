/*
 * Menu action that deactivates the assigned _gameObject whenever it is activated.
 */
using UnityEngine;

public class DisableObjectMenuAction : BaseMenuAction
{
	public GameObject _gameObject;

	public override void Activate()
	{
		_gameObject.SetActive(false);
	}
}
