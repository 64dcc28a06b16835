/*
 * Destroys the assigned _target a fixed delay after each enable of this component; with a null
 * target the call does nothing.
 */
using UnityEngine;

public class DelayedTargetDestroy : MonoBehaviour
{
	public GameObject _target;

	public float _timeBeforeDestroy = 5f;

	private void OnEnable()
	{
		Invoke("DestroySelf", _timeBeforeDestroy);
	}

	private void OnDestroy()
	{
		CancelInvoke();
	}

	private void DestroySelf()
	{
		if (_target != null)
		{
			Object.Destroy(_target);
		}
	}
}
