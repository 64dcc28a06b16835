/*
 * Cycles a target object on and off with Invoke timers. On enable it sets the starting state and
 * schedules RepeatTimer, which reactivates the object and schedules the next cycle. The object
 * stays on for _activeTime, and cycles are spaced by _repeatTime plus a random extra of up to
 * _additionalRandomTime.
 */
using UnityEngine;

public class ToggleObjectLoop : MonoBehaviour
{
    public float _activeTime;
    public float _repeatTime;
    public float _additionalRandomTime;
    public GameObject _targetObject;
    public bool _startActive = true;

    void OnEnable()
    {
        StartTimer(_startActive, true);
    }

    private void OnDisable()
    {
        CancelInvoke("DeactivateObject");
        CancelInvoke("RepeatTimer");
    }
 
    void StartTimer(bool activateObject, bool firstInitialize)
    {
        float randomTime = _repeatTime + Random.value * _additionalRandomTime;
        if (activateObject)
        {
            ActivateObject();
        }
        else
        {
            _targetObject.SetActive(false);
        }
        // With active 2, repeat 3 and extra 0, the object is on at 0, off at 2, back on at 3, and
        // then repeats every 5 seconds.
        Invoke("RepeatTimer", (firstInitialize)? randomTime : _activeTime + randomTime);
        if (_activeTime != 0)
        {
            Invoke("DeactivateObject", _activeTime);
        }
    }

    void RepeatTimer()
    {
        StartTimer(true, false);
    }

    void ActivateObject()
    {
        // Deactivating first makes the object go through a disable and enable even if it is
        // already active.
        _targetObject.SetActive(false);
        _targetObject.SetActive(true);
    }

    void DeactivateObject()
    {
        _targetObject.SetActive(false);
    }
}
