/*
 * Deactivates the listed objects when a collider enters this trigger and reactivates them on exit,
 * unless they are meant to stay off.
 */
using UnityEngine;

public class DisableOnTriggerEnter : MonoBehaviour
{
    public GameObject[] _objects;
    public bool _stayOffAfterLeaving;
    [Tooltip("Check if the trigger had a collider inside prior to being disabled once re-enabled.")]
    public bool _checkIsTouchingOnEnable;
    /// <summary>
    /// Set on entry and cleared on exit, so OnEnable can tell whether an exit was missed while the
    /// component was disabled.
    /// </summary>
    private bool _triggerEntered;

    void OnEnable()
    {
        if (_checkIsTouchingOnEnable && _triggerEntered)
        {
            bool stillTouching = false;
            foreach (Collider2D collider in GetComponents<Collider2D>())
            {
                if (collider.IsTouchingLayers())
                {
                    stillTouching = true;
                    break;
                }
            }
            if (!stillTouching)
            {
                // No collider on this object touches anything, so the missed exit is replayed
                // here; the null argument is never read.
                OnTriggerExit2D(null);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        _triggerEntered = true;
        foreach(GameObject gameObject in _objects)
        {
            gameObject.SetActive(false);
        }
    }
    
    void OnTriggerExit2D(Collider2D collider)
    {
        _triggerEntered = false;
        if (!_stayOffAfterLeaving)
        {
            foreach(GameObject gameObject in _objects)
            {
                gameObject.SetActive(true);
            }
        }
    }
}
