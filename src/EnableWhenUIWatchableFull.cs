/*
 * Keeps a target object active only while the watched value's progress is at least 1. It checks on
 * Start and again whenever the value or its maximum changes. Subscriptions happen only while
 * enabled and only when a watchable is assigned, but CheckIfFull itself reads _uiWatchable
 * directly.
 */
using UnityEngine;

public class EnableWhenUIWatchableFull : MonoBehaviour
{
    public UIWatchable _uiWatchable;
    public GameObject _enableWhenFull;

    void Start()
    {
        CheckIfFull();
    }

    void OnEnable()
    {
        if (_uiWatchable != null)
        {
            _uiWatchable.MaxValueChanged += MaxValueChanged;
            _uiWatchable.ValueChanged += ValueChanged;
        }
    }

    void OnDisable()
    {
        if (_uiWatchable != null)
        {
            _uiWatchable.MaxValueChanged -= MaxValueChanged;
            _uiWatchable.ValueChanged -= ValueChanged;
        }
    }

    void ValueChanged(float valueChange, float newValue)
    {
        CheckIfFull();
    }

    void MaxValueChanged(float newMaxValue)
    {
        CheckIfFull();
    }

    void CheckIfFull()
    {
        if (_uiWatchable.GetProgress() >= 1.0f)
        {
            _enableWhenFull.SetActive(true);
        }
        else
        {
            _enableWhenFull.SetActive(false);
        }
    }
}
