/*
 * Ends a flying target action after _loopTime seconds. Subclasses override LoopEnd, which runs
 * each frame once the accumulated time reaches the limit.
 */
using UnityEngine;

public class FlyingTimedLoopBehaviour : FlyingTargetActionBehaviour
{
    public float _loopTime;

    private float _loopTimer;

    protected override void InitiateInternal()
    {
        _loopTimer = 0.0f;
        
        base.InitiateInternal();
    }

    protected override void ExecuteInternal()
    {
        _loopTimer += Time.deltaTime;

        base.ExecuteInternal();

        if (_loopTimer >= _loopTime)
        {
            LoopEnd();
        }
    }

    protected virtual void LoopEnd()
    {
        Terminate();
    }
}
