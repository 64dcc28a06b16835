/*
 * Menu action that activates the assigned _gameObject whenever it is activated.
 */
using UnityEngine;

public class EnableObjectMenuAction : BaseMenuAction
{
	public GameObject _gameObject;

	public override void Activate()
	{
		_gameObject.SetActive(true);
	}
}
