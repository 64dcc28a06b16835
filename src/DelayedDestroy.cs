/*
 * Destroys its own GameObject a fixed number of seconds after each enable; an earlier destroy
 * cancels the pending call.
 */
using UnityEngine;

public class DelayedDestroy : MonoBehaviour
{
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
		Object.Destroy(base.gameObject);
	}
}
