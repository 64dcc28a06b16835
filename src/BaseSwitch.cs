using System;
using UnityEngine;

/// <summary>
/// A switch in the world, on or off. Its state is the _isActive field (set in the scene for the
/// state it starts in); it is not saved.
///
/// - ToggleSwitch(isOn) shows the new state (TurnOn or TurnOff) and, when the state really changes,
///   stores it and raises SwitchChanged (NotifySwitchChanged). Derived switches may show the state
///   first and store it later themselves, then call NotifySwitchChanged.
/// - TurnOn enables _enableWhenOn and disables _enableWhenOff; TurnOff does the reverse. Start shows
///   the state the switch starts in, without raising SwitchChanged.
/// - Listeners (SwitchWatcher) read isActive when SwitchChanged is raised.
/// </summary>
public abstract class BaseSwitch : MonoBehaviour
{
    public GameObject[] _enableWhenOn = new GameObject[0];
    public GameObject[] _enableWhenOff = new GameObject[0];

    [SerializeField]
    protected bool _isActive;

    public ActionDelegate<Action> SwitchChanged = new ActionDelegate<Action>();

    public bool isActive
    {
        get
        {
            return _isActive;
        }
    }

    protected virtual void Start()
    {
        if (_isActive)
        {
            TurnOn();
        }
        else
        {
            TurnOff();
        }
    }

    /// <summary>
    /// Nothing to undo here; derived switches drop their own subscriptions.
    /// </summary>
    protected virtual void OnDestroy()
    {
    }

    public virtual void ToggleSwitch(bool isOn)
    {
        if (isOn)
        {
            TurnOn();
        }
        else
        {
            TurnOff();
        }

        if (_isActive != isOn)
        {
            _isActive = isOn;
            NotifySwitchChanged();
        }
    }

    protected virtual void TurnOn()
    {
        SetObjectsActive(_enableWhenOn, true);
        SetObjectsActive(_enableWhenOff, false);
    }

    protected virtual void TurnOff()
    {
        SetObjectsActive(_enableWhenOff, true);
        SetObjectsActive(_enableWhenOn, false);
    }

    protected void NotifySwitchChanged()
    {
        ActionDelegateOverride.Invoke(SwitchChanged);
    }

    private static void SetObjectsActive(GameObject[] objects, bool active)
    {
        if (objects == null)
        {
            return;
        }
        foreach (GameObject go in objects)
        {
            if (go != null)
            {
                go.SetActive(active);
            }
        }
    }
}
