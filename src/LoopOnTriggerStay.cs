/*
 * Shows a set of objects for an active period, hides them, and shows them again once per repeat
 * period, but only while something is in this trigger. OnEnable resets the shared timer and shows
 * the objects at once. Update hides them after the active time and holds the timer at the repeat
 * time until a trigger occupant restarts the cycle.
 */
using UnityEngine;

public class LoopOnTriggerStay : MonoBehaviour
{
    public float _activeTime;
    public float _repeatTime;
    public GameObject[] _objects;

    bool _areObjectsActive = false;
    bool _isInTrigger = false;
    float _timer = 0;

    void OnEnable()
    {
        _timer = 0;
        ActivateObjects();
    }

    void Update()
    {
        if (_timer < _repeatTime)
        {
            _timer += Time.deltaTime;
            // For example, with active 1 and repeat 3, the objects show for one second, stay
            // hidden until 3, then show again if occupied.
            if (_timer > _activeTime && _areObjectsActive)
            {
                DeactivateObjects();
            }
        }
        else
        {
            if (_isInTrigger)
            {
                _timer = 0;
                ActivateObjects();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!IsInvoking("ActivateObject"))
        {
            _isInTrigger = true;
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        _isInTrigger = false;
    }

    void ActivateObjects()
    {
        foreach (GameObject go in _objects)
        {
            go.SetActive(true);
        }
        _areObjectsActive = true;
    }

    void DeactivateObjects()
    {
        foreach (GameObject go in _objects)
        {
            go.SetActive(false);
        }
        _areObjectsActive = false;
    }
}
