/*
 * After each enable, waits _timeBeforeDisable plus a random extra up to _additionalRandomDelay,
 * then deactivates _target, or this GameObject when _target is null. Disabling or destroying this
 * object first cancels the call.
 */
using UnityEngine;

public class DelayedTargetDisable : MonoBehaviour
{
	public GameObject _target;

	public float _timeBeforeDisable = 5f;

	public float _additionalRandomDelay;

	private void Reset()
	{
		_target = base.gameObject;
	}

	private void OnEnable()
	{
		Invoke("DisableSelf", _timeBeforeDisable + Random.Range(0f, _additionalRandomDelay));
	}

	private void OnDestroy()
	{
		CancelInvoke();
	}

	private void OnDisable()
	{
		CancelInvoke();
	}

	private void DisableSelf()
	{
		if (_target == null)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			_target.SetActive(false);
		}
	}
}
