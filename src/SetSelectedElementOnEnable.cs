/*
 * Selects _element in the current EventSystem when this object starts or is re-enabled. If the
 * element is inactive, there is no EventSystem, or the element is not under the EventSystem's
 * parent, it retries through Invoke after a tiny delay until all three hold. OnDisable cancels
 * pending retries.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SetSelectedElementOnEnable : MonoBehaviour
{
    public GameObject _element;

    private bool _hasStarted;
		
	private void Start ()
	{
	    if (_element.gameObject.activeInHierarchy && EventSystem.current != null &&
	        _element.transform.IsChildOf(EventSystem.current.transform.parent))
	    {
            EventSystem.current.SetSelectedGameObject(_element);
        }
        else
        {
            // The tiny delay makes the retry run on a later frame, reusing OnEnable as the retry
            // method.
            Invoke("OnEnable", 0.0001f);
        }
        _hasStarted = true;
	}

    private void OnEnable()
    {
        // Before Start has run, OnEnable does nothing, because Start makes the first attempt
        // itself.
        if (_hasStarted)
        {
            if (_element.gameObject.activeInHierarchy && EventSystem.current != null &&
                _element.transform.IsChildOf(EventSystem.current.transform.parent))
            {
                EventSystem.current.SetSelectedGameObject(_element);
            }
            else
            {
                Invoke("OnEnable", 0.0001f);
            }
        }
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
