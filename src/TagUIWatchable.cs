/*
 * Mirrors another UIWatchable found once by tag and then cached. It passes that object's value and
 * max-value events on through its own events, and it returns that object's progress and maximum,
 * or 0 while none has been found.
 */
using UnityEngine;

public class TagUIWatchable : UIWatchable {

    public string _watchableTag;
    private UIWatchable _uiWatchable;
    void OnEnable() {
        if (_uiWatchable == null) {

            _uiWatchable = GameObject.FindGameObjectWithTag(_watchableTag).GetComponent<UIWatchable> ();
        }

        // Subscribing here and unsubscribing in OnDisable keeps the forwarding active only while
        // this component is enabled.
        _uiWatchable.ValueChanged += NotifyValueChanged;
        _uiWatchable.MaxValueChanged += NotifyMaxValueChanged;
    }

    void OnDisable() {
        if (_uiWatchable != null) {
            _uiWatchable.ValueChanged -= NotifyValueChanged;
            _uiWatchable.MaxValueChanged -= NotifyMaxValueChanged;
        }
    }

    public override float GetProgress() {
        if (_uiWatchable != null) {
            return _uiWatchable.GetProgress();
        }

        return 0f;
    }

    public override float GetMaxValue() {
        if (_uiWatchable != null) {
            return _uiWatchable.GetMaxValue();
        }

        return 0f;
    }
}
