/*
 * Fires the enter event when the first Rigidbody2D enters the trigger and the exit event when the
 * last one leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventOnTrigger : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent _onTriggerEnter;
    public UnityEngine.Events.UnityEvent _onTriggerExit;
    /// <summary>
    /// Bodies currently inside, each listed once; a collider without a body is tracked as null.
    /// </summary>
    public List<Rigidbody2D> _affectedRigidbodies = new List<Rigidbody2D>();
    
    /// <summary>
    /// Cleared without firing the exit event, so the first entry after re-enabling fires the enter
    /// event again.
    /// </summary>
    void OnDisable()
    {
        _affectedRigidbodies.Clear();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!_affectedRigidbodies.Contains(collider.attachedRigidbody))
        {
            if (_affectedRigidbodies.Count == 0)
            {
                _onTriggerEnter.Invoke();
            }
            _affectedRigidbodies.Add(collider.attachedRigidbody);
        }
    }
    
    void OnTriggerExit2D(Collider2D collider)
    {
        if (_affectedRigidbodies.Contains(collider.attachedRigidbody))
        {
            _affectedRigidbodies.Remove(collider.attachedRigidbody);
            if (_affectedRigidbodies.Count == 0)
            {
                _onTriggerExit.Invoke();
            }
        }
    }
}
