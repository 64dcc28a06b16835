/*
 * On each enable, shuffles the list and then schedules one call per entry, each after the base
 * delay plus its own random extra. Each call activates the next entry in shuffled order, so the
 * objects appear one by one at random times.
 */
using System.Collections.Generic;
using UnityEngine;

public class DelayedRandomOnEachObjectEnable : MonoBehaviour
{
	public float _timeBeforeEnable = 5f;
	public List<GameObject> _objectToEnable = new List<GameObject>();

	public float timeBeforeDisable
	{
		set
		{
			_timeBeforeEnable = value;
		}
	}

	public float _additionalRandomDelay;

	private int _enableIndex { get; set; }

	private void OnEnable()
	{
		for (int i = 0; i < _objectToEnable.Count; i++)
		{
			GameObject value = _objectToEnable[i];
			// The integer Range excludes its maximum, so each pick comes from i to the end: a
			// Fisher–Yates shuffle.
			int index = Random.Range(i, _objectToEnable.Count);
			_objectToEnable[i] = _objectToEnable[index];
			_objectToEnable[index] = value;
		}
		_enableIndex = 0;
		int count = _objectToEnable.Count;
		for (int j = 0; j < count; j++)
		{
			Invoke("EnableTarget", _timeBeforeEnable + Random.Range(0f, _additionalRandomDelay));
		}
	}

	private void OnDestroy()
	{
		CancelInvoke();
	}

	private void OnDisable()
	{
		CancelInvoke();
	}

	private void EnableTarget()
	{
		// The index counts fired calls, so the n-th call to fire activates the n-th shuffled
		// entry, whatever delay that call drew.
		_objectToEnable[_enableIndex++].SetActive(true);
	}
}
