/*
 * Deactivates its own GameObject after _timeBeforeDisable plus a random extra in [0,
 * _additionalRandomDelay], with the timer started on each enable.
 */
using UnityEngine;

public class DelayedDisable : MonoBehaviour
{
	public float _timeBeforeDisable = 5f;

	public float timeBeforeDisable
	{
		set
		{
			_timeBeforeDisable = value;
		}
	}

	public float _additionalRandomDelay;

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
		base.gameObject.SetActive(false);
	}
}
