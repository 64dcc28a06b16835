/*
 * Deactivates the listed objects when a collider leaves this trigger and reactivates them when one
 * enters, unless they are meant to stay off.
 */
using UnityEngine;

public class DisableOnTriggerExit : MonoBehaviour
{
    public GameObject[] _objects;
    public bool _stayOffAfterLeaving;
    public bool _requireMainPlayerAsSource;

    void OnTriggerExit2D(Collider2D collider)
    {
        // With the player filter on, colliders whose Rigidbody2D belongs to another object are
        // ignored; a collider with no attached Rigidbody2D still passes.
        if (_requireMainPlayerAsSource &&
            collider.attachedRigidbody != null && collider.attachedRigidbody.gameObject != GameUtil.PlayerObject)
        {
            return;
        }
        foreach(GameObject gameObject in _objects)
        {
            gameObject.SetActive(false);
        }
    }
    
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (_requireMainPlayerAsSource &&
            collider.attachedRigidbody != null && collider.attachedRigidbody.gameObject != GameUtil.PlayerObject)
        {
            return;
        }
        if (!_stayOffAfterLeaving)
        {
            foreach(GameObject gameObject in _objects)
            {
                gameObject.SetActive(true);
            }
        }
    }
}
