using UnityEngine;

/*
 * Will toggle 1 of its subobjects randomly at x time intervals on enable
 */

public class RandomTimedToggleExclusive : RandomToggle
{
    public float _additionalRandomDelay;
    public float _timeBeforeEnable = 5.0f;

    /// <summary>
    /// Restarts the cycle from scratch each time the object is enabled, cancelling any timer still
    /// pending.
    /// </summary>
    protected override void OnEnable()
    {
        CancelInvoke();
        if (_toggleOnEnable)
        {
            ExecuteToggle();
        }
        else
        {
            StartTimer();
        }
    }

    /// <summary>
    /// Left empty so the base Start does not toggle again; toggling is driven only by OnEnable and
    /// the timer.
    /// </summary>
    protected override void Start()
    {

    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void OnDestroy()
    {
        CancelInvoke();
    }

    // Start a timer, execute toggle when the time is up
    private void StartTimer()
    {
        // Delay is the base time plus a random extra in [0, _additionalRandomDelay], for example 5
        // to 7 seconds when the extra is 2.
        Invoke("ExecuteToggle",_timeBeforeEnable + UnityEngine.Random.Range(0,_additionalRandomDelay)); // delay added
    }

    /// <summary>
    /// Switches on at most one object and turns off all the others, then reschedules, so the toggle
    /// repeats for as long as the object stays enabled.
    /// </summary>
    protected override void ExecuteToggleInternal(float effectiveProbability)
    {
        // Same method as exclusive, but the rest is handled by start timer
        if (UnityEngine.Random.value <= effectiveProbability && objectsToToggle.Length > 0)
        {
            int toggledIndex = UnityEngine.Random.Range(0, objectsToToggle.Length);
            for (int i = 0; i < objectsToToggle.Length; ++i)
            {
                if (i == toggledIndex)
                {
                    objectsToToggle[i].SetActive(true);
                }
                else
                {
                    objectsToToggle[i].SetActive(false);
                }
            }
        }
        else // Disable everything
        {
            for (int i = 0; i < objectsToToggle.Length; ++i)
            {
                objectsToToggle[i].SetActive(false);
            }
        }
        StartTimer();
        
    }

    /// <summary>
    /// Intentionally does nothing, so hidden children survive for later cycles.
    /// </summary>
    public override void DestroyUnusedContent()
    {
        // Do not treat me as a random object (I can be disabled the first time, and re enabled at specific intervals)
    }


}
