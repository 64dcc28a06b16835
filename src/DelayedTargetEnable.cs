/*
 * After each enable, waits _timeBeforeDisable plus a random extra up to _additionalRandomDelay,
 * then activates _target, or this GameObject when _target is null. Disabling or destroying this
 * object first cancels the call.
 */
using UnityEngine;

public class DelayedTargetEnable : MonoBehaviour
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
		Invoke("EnableSelf", _timeBeforeDisable + Random.Range(0f, _additionalRandomDelay));
	}

	private void OnDestroy()
	{
		CancelInvoke();
	}

	private void OnDisable()
	{
		CancelInvoke();
	}

	private void EnableSelf()
	{
		if (_target == null)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			_target.SetActive(true);
		}
	}
}
