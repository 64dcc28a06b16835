/*
 * Destroys every GameObject in _targets a fixed delay after each enable of this component. The
 * list is not cleared, so its entries become destroyed references.
 */
using System.Collections.Generic;
using UnityEngine;

public class DelayedTargetsDestroy : MonoBehaviour
{
	public float _timeBeforeDestroy = 5f;

	public List<GameObject> _targets = new List<GameObject>();

	private void OnEnable()
	{
		Invoke("DestroySelves", _timeBeforeDestroy);
	}

	private void OnDestroy()
	{
		CancelInvoke();
	}

	private void DestroySelves()
	{
		for (int i = 0; i < _targets.Count; i++)
		{
			Object.Destroy(_targets[i]);
		}
	}
}
