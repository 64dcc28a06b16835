/*
 * Activates _objects when a collider whose game object name exactly equals _specificGOname enters
 * this trigger, and deactivates them when such a collider leaves unless _stayOnAfterLeaving is
 * set, while every other collider is ignored.
 */
using UnityEngine;

public class ToggleOnSpecificGOTriggerEnter : MonoBehaviour {

    public GameObject[] _objects;
    public bool _stayOnAfterLeaving;
    public string _specificGOname = "Undefined";

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.name == _specificGOname)
        {
            foreach (GameObject g in _objects)
            {
                if (g != null)
                {
                    g.SetActive(true);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.name == _specificGOname && !_stayOnAfterLeaving)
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
