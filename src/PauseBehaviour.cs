/*
 * A cooldown behaviour that ends itself after _duration plus a random extra of up to
 * _randomExtraDuration seconds.
 */
using UnityEngine;

public class PauseBehaviour : CooldownBehaviour
{
	public float _duration;
	public float _randomExtraDuration;

	protected override void InitiateInternal()
	{
		Invoke("Terminate", _duration + Random.value * _randomExtraDuration);

		base.InitiateInternal();
	}

	protected override void TerminateInternal()
	{
		// Cancelling the pending timer keeps an early end from triggering a second Terminate.
		CancelInvoke("Terminate");

		base.TerminateInternal();
	}

	public void SetDuration(float duration)
	{
		_duration = duration;

	}
}
