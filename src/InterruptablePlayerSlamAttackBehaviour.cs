/*
 * A slam attack whose priority changes to _interruptPriority once its animation fires the
 * "CanInterrupt" event. The priority goes back to its starting value whenever the attack starts or
 * ends.
 */
using UnityEngine;

public class InterruptablePlayerSlamAttackBehaviour : PlayerSlamAttackBehaviour
{
    public int _interruptPriority;
    private int _initialPriority;

    protected override void Awake()
    {
        base.Awake();

        // The value is captured after base setup, so later resets restore the inspector priority
        // and not the interrupt value.
        this._initialPriority = this._priority;
    }

    protected override void InitiateInternal()
    {
        this._priority = this._initialPriority;

        base.InitiateInternal();
    }

    protected override void TerminateInternal()
    {
        this._priority = this._initialPriority;

        base.TerminateInternal();
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        base.EventTriggered(eventName, eventArg);

        if (eventName == "CanInterrupt")
        {
            this._priority = this._interruptPriority;
        }
    }
}
