/*
 * Activates _objects when any collider enters this trigger and deactivates them on any exit unless
 * _stayOnAfterLeaving is set. No count is kept, so one collider leaving turns the objects off even
 * while another is still inside. _triggerEntered remembers the last event, so when the component
 * is re-enabled with _checkIsTouchingOnEnable, an exit missed while disabled can be replayed.
 */
using UnityEngine;

public class ToggleOnTriggerEnter : MonoBehaviour {

    public GameObject[] _objects;
    public bool _stayOnAfterLeaving;

    [Tooltip("Check if the trigger had a collider inside prior to being disabled once re-enabled.")]
    public bool _checkIsTouchingOnEnable;

	private bool _triggerEntered = false;
	
	void OnEnable ()
    {
        if (_checkIsTouchingOnEnable && _triggerEntered)
        {
            bool isTouching = false;
            Collider2D[] cols = GetComponents<Collider2D>();
            foreach(Collider2D col in cols)
            {
                if (col.IsTouchingLayers())
                {
                    isTouching = true;
                    break;
                }
            }

            if (!isTouching)
            {
                // Replays the exit, and null is passed because the handler ignores its collider.
                OnTriggerExit2D(null);
            }
        }
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
		_triggerEntered = true;

        foreach (GameObject g in _objects)
        {
            if (g != null)
            {
                g.SetActive(true);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
		_triggerEntered = false;

        if (!_stayOnAfterLeaving)
        {
            foreach (GameObject g in _objects)
            {
                if (g != null)
                {
                    g.SetActive(false);
                }
            }
        }
    }
}
