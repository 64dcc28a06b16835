/*
 * Non-interactive event that only finishes itself after a random delay between the minimum and
 * maximum wait times.
 */
using UnityEngine;

public class WaitEvent : BaseEvent
{
    public float _minWaitTime = 10;
    public float _maxWaitTime = 30;

    protected override void StartEvent(float difficulty)
    {
        Invoke("FinishEvent", Random.Range(_minWaitTime, _maxWaitTime));
    }
    public override bool IsEventInteractive()
    {
        return false;
    }
}
