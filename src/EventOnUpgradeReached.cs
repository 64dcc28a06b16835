using UnityEngine;
using UnityEngine.Events;

// Will fire an event once the value of an upgrade reaches a given threshold
// Useful for showing special instructions when reaching 3 heads
// OnEnable will trigger the event if the value is already reached, otherwise attach to a delegate; when the value is reached it will fire an event

public class EventOnUpgradeReached : MonoBehaviour {

    public UpgradeData.UpgradeType _type;

    public float _valueToReach;

    [Header("Will only fire either once")]
    public UnityEvent _onEnableEvent;

    public UnityEvent _onUpgradeChangedEvent;

    private bool _hasFiredEvent;
    /// <summary>
    /// When the value is already reached on enable, only _onEnableEvent fires and no subscription
    /// is made.
    /// </summary>
    void OnEnable()
    {
        if(GameUtil.UpgradeManager.GetUpgradeValue(_type) >= _valueToReach)
        {
            _onEnableEvent.Invoke();
            _hasFiredEvent = true;
        }

        if(!_hasFiredEvent)
        {
            GameUtil.UpgradeManager.OnUpgradeChanged += OnUpgradeChanged;
        }
    }

    void OnDisable()
    {
        // Unsubscribes only if still subscribed; a fired handler has already removed itself.
        if(!_hasFiredEvent)
        {
            GameUtil.UpgradeManager.OnUpgradeChanged -= OnUpgradeChanged;
        }
    }

    private void OnUpgradeChanged()
    {
        if (GameUtil.UpgradeManager.GetUpgradeValue(_type) >= _valueToReach)
        {
            _onUpgradeChangedEvent.Invoke();
            _hasFiredEvent = true;
            // Removes itself right after firing, so the event fires at most once per enable.
            GameUtil.UpgradeManager.OnUpgradeChanged -= OnUpgradeChanged;
        }
    }

}
