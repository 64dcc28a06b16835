/*
 * Destroys its own GameObject after _timeBeforeDestroy plus Random.value times _randomExtraTime,
 * so 5 with an extra of 2 gives between 5 and 7 seconds.
 */
using UnityEngine;

public class DelayedRandomDestroy : MonoBehaviour
{
	public float _timeBeforeDestroy = 5f;

	public float _randomExtraTime;

	private void OnEnable()
	{
		Invoke("DestroySelf", _timeBeforeDestroy + Random.value * _randomExtraTime);
	}

	private void OnDestroy()
	{
		CancelInvoke();
	}

	private void DestroySelf()
	{
		Object.Destroy(base.gameObject);
	}
}
