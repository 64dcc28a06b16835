/*
 * On each enable, sets every listed switch on, off, or to the opposite of its isActive state. The
 * force flags choose the action, with _forceToggleOn checked first, and the component can disable
 * itself after the first time.
 */
using UnityEngine;

public class ToggleSwitchesOnEnable : MonoBehaviour
{
    public BaseSwitch[] _switches;
    public bool _forceToggleOn;
    public bool _forceToggleOff;
    public bool _onlyToggleOnce;

    private void OnEnable()
    {
        BaseSwitch[] switches = _switches;
        foreach (BaseSwitch baseSwitch in switches)
        {
            if (_forceToggleOn)
            {
                baseSwitch.ToggleSwitch(true);
            }
            else if (_forceToggleOff)
            {
                baseSwitch.ToggleSwitch(false);
            }
            else if (baseSwitch.isActive)
            {
                baseSwitch.ToggleSwitch(false);
            }
            else
            {
                baseSwitch.ToggleSwitch(true);
            }
        }

        // Once the component is disabled, no further OnEnable calls arrive, so the switches are
        // set only once.
        if (_onlyToggleOnce)
        {
            base.enabled = false;
        }
    }
}
