/*
 * Keeps a set of objects active only while every switch in _requiredOn is active and every switch
 * in _requiredOff is inactive. OnEnable subscribes to SwitchChanged on all those switches and
 * evaluates once, and OnDisable detaches the handlers. Each change re-evaluates through
 * RequiredSwitchChanged, which reads the last result stored in _objectsEnabled to decide whether
 * to react.
 */
using UnityEngine;

public class SwitchWatcher : MonoBehaviour
{
    public GameObject[] _enableWhenConditionMet;
    /// <summary>
    /// When set, once the objects have been switched on, later switch changes are ignored, so the
    /// objects stay on.
    /// </summary>
    public bool _canOnlyEnable;
    /// <summary>
    /// When set, the component disables itself the first time the condition holds; that runs
    /// OnDisable, which unsubscribes from every switch.
    /// </summary>
    public bool _enableOnce;
    public BaseSwitch[] _requiredOn;
    public BaseSwitch[] _requiredOff;
    private bool _objectsEnabled;

    private void OnEnable()
    {
        foreach (BaseSwitch item in _requiredOn)
        {
            item.SwitchChanged += RequiredSwitchChanged;
        }

        foreach (BaseSwitch item2 in _requiredOff)
        {
            item2.SwitchChanged += RequiredSwitchChanged;
        }

        ToggleObjectsBasedOnConditions();
    }

    private void OnDisable()
    {
        foreach (BaseSwitch item in _requiredOn)
        {
            item.SwitchChanged -= RequiredSwitchChanged;
        }

        foreach (BaseSwitch item2 in _requiredOff)
        {
            item2.SwitchChanged -= RequiredSwitchChanged;
        }
    }

    private void RequiredSwitchChanged()
    {
        // If the objects are currently off, always re-check. If they are on, re-check only when
        // they are allowed to turn off again.
        if (!_objectsEnabled)
        {
            ToggleObjectsBasedOnConditions();
        }
        else if (!_canOnlyEnable)
        {
            ToggleObjectsBasedOnConditions();
        }
    }

    /// <summary>
    /// Empty lists impose nothing, so with both lists empty the condition is met and the objects
    /// are enabled.
    /// </summary>
    private bool AreConditionMet()
    {
        BaseSwitch[] requiredOn = _requiredOn;
        foreach (BaseSwitch baseSwitch in requiredOn)
        {
            if (!baseSwitch.isActive)
            {
                return false;
            }
        }

        BaseSwitch[] requiredOff = _requiredOff;
        foreach (BaseSwitch baseSwitch2 in requiredOff)
        {
            if (baseSwitch2.isActive)
            {
                return false;
            }
        }

        return true;
    }

    private void ToggleObjectsBasedOnConditions()
    {
        _objectsEnabled = AreConditionMet();
        GameObject[] enableWhenConditionMet = _enableWhenConditionMet;
        foreach (GameObject gameObject in enableWhenConditionMet)
        {
            if (gameObject != null)
            {
                // Null slots are skipped; all the others are set on or off together to match the
                // condition.
                gameObject.SetActive(_objectsEnabled);
            }
        }

        if (_enableOnce && _objectsEnabled)
        {
            base.enabled = false;
        }
    }
}
