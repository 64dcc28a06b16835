/*
 * Some seconds after this object is enabled, plus a random extra up to _additionalRandomDelay,
 * activates each listed GameObject and skips null or destroyed entries. Disabling or destroying
 * this object first cancels the pending call.
 */
using System.Collections.Generic;
using UnityEngine;

public class DelayedEnable : MonoBehaviour
{
	public List<GameObject> _goToEnable = new List<GameObject>();
	public float _timeBeforeEnable = 5f;
	public float _additionalRandomDelay;

	private void OnEnable()
	{
		Invoke("EnableSelf", _timeBeforeEnable + Random.Range(0f, _additionalRandomDelay));
	}

	private void OnDisable()
	{
		CancelInvoke();
	}

	private void OnDestroy()
	{
		CancelInvoke();
	}

	private void EnableSelf()
	{
		foreach (GameObject goT in _goToEnable)
		{
			if ((bool)goT)
			{
				goT.SetActive(true);
			}
		}
	}
}
