/*
 * Activates _target, or this GameObject when _target is null, after a delay passed to
 * SynchedEnable plus a random extra. Nothing starts on enable, and disabling or destroying this
 * object cancels the pending call.
 */
using UnityEngine;

public class DelayedSyncTargetEnable : MonoBehaviour
{
	public GameObject _target;

	public float _additionalRandomDelay;

	private void Reset()
	{
		_target = base.gameObject;
	}

	public void SynchedEnable(float timeBeforeEnableSync)
	{
		Invoke("EnableSelf", timeBeforeEnableSync + Random.Range(0f, _additionalRandomDelay));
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
