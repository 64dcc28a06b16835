/*
 * Reports the object's end of life through OnDoneNotify, with flags for whether it can be reused
 * and whether it was destroyed. Deactivation reports it as reusable unless reuse notification is
 * manual; destruction reports it as destroyed unless the destroy event is disabled, or as neither
 * when manual.
 */
using UnityEngine;
using System;

public class NotifyOnDone : MonoBehaviour {
    public bool _manualReuseNotify;
    public bool _disableDestroyEvent;
    public ActionDelegate<Action<GameObject, bool, bool>> OnDoneNotify = new ActionDelegate<Action<GameObject, bool, bool>>();

    void OnDisable() {
        // The activeSelf check skips reports when only a parent was deactivated.
        if (!_manualReuseNotify && !base.gameObject.activeSelf) {
            HandleOnDone(base.gameObject, true, false);
        }
    }

    void OnDestroy() {
        if (!_disableDestroyEvent) {
            if (!_manualReuseNotify) {
                HandleOnDone(base.gameObject, false, true);
            } else {
                HandleOnDone(base.gameObject, false, false);
            }
        }
    }
    
    public void CanBeReused(bool wasDestroyed) {
        HandleOnDone(base.gameObject, true, wasDestroyed);
    }

    public void ManualDestroyNotify() {
	    HandleOnDone(base.gameObject, false, true);
    }

    void HandleOnDone (GameObject go, bool isReusable, bool wasDestroyed) {
        ActionDelegateOverride.Invoke(OnDoneNotify, go, isReusable, wasDestroyed);
    }
}
