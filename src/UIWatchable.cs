/*
 * Base class for values a UI can observe. Owners call the Notify methods to raise ValueChanged
 * with the change and the new value, or MaxValueChanged with the new maximum, and subclasses
 * override the progress and maximum getters.
 */
using UnityEngine;

public class UIWatchable : MonoBehaviour {
    public ActionDelegate<System.Action<float, float>> ValueChanged = new ActionDelegate<System.Action<float, float>>();
    public ActionDelegate<System.Action<float>> MaxValueChanged = new ActionDelegate<System.Action<float>>();

    public void NotifyValueChanged(float valueChange, float newValue) {
        ValueChanged.Invoke(valueChange, newValue);
    }

    public void NotifyMaxValueChanged(float maxValue) {
        MaxValueChanged.Invoke(maxValue);
    }

    /// <summary>
    /// The base class reports full progress and a maximum of 1.
    /// </summary>
    public virtual float GetProgress() {
        return 1f;
    }

    public virtual float GetMaxValue() {
        return 1f;
    }
}
