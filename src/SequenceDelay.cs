/*
 * Sequence step that waits for a delay, the base plus a random extra times the time scale, then
 * ends the sequence and toggles two object groups, skipping null entries.
 */
using UnityEngine;

public class SequenceDelay : SequentiableBehaviour
{
	public float _sequenceDelay;

	public float _extraRandomDelay;

	public float _timeScale = 1f;

	public GameObject[] _enableWhenDone;

	public GameObject[] _disableWhenDone;

	public float sequenceDelay
	{
		set
		{
			_sequenceDelay = value;
		}
	}

	private void OnEnable()
	{
		Invoke("DelayDone", (_sequenceDelay + Random.Range(0f, _extraRandomDelay)) * _timeScale);
	}

	private void OnDisable()
	{
		// Disabling while still waiting ends the sequence anyway, so a waiting sequence can
		// advance, but the object toggles are skipped.
		if (IsInvoking())
		{
			CancelInvoke();
			EndSequence();
		}
	}

	private void DelayDone()
	{
		EndSequence();
		GameObject[] enableWhenDone = _enableWhenDone;
		foreach (GameObject gameObject in enableWhenDone)
		{
			if (gameObject != null)
			{
				gameObject.SetActive(true);
			}
		}
		enableWhenDone = _disableWhenDone;
		foreach (GameObject gameObject2 in enableWhenDone)
		{
			if (gameObject2 != null)
			{
				gameObject2.SetActive(false);
			}
		}
	}
}
