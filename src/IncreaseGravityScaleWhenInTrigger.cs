/*
 * Multiplies the gravity scale of each rigidbody entering this trigger by a factor, and divides it
 * back out when the body exits or this component is disabled. The list of affected bodies makes
 * sure each body is scaled only once while it is listed, and restored exactly once. A factor of
 * zero leaves gravity untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class IncreaseGravityScaleWhenInTrigger : MonoBehaviour
{
    public float _gravityModifier = 0.5f;

    List<Rigidbody2D> _affectedRB = new List<Rigidbody2D>();

    void OnDisable()
    {
        foreach (Rigidbody2D rb in _affectedRB)
        {
            if (rb != null)
            {
                if(_gravityModifier != 0)
                {
                    rb.gravityScale /= _gravityModifier;
                }
            }
        }
        // Clearing after the restore means a later re-enable starts with no bodies recorded.
        _affectedRB.Clear();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        Rigidbody2D rb = collider.attachedRigidbody;
        if(rb != null && !_affectedRB.Contains(rb))
        {
            if (rb != null)
            {
                if (_gravityModifier != 0)
                {
                    rb.gravityScale *= _gravityModifier;
                }
            }
            _affectedRB.Add(rb);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        Rigidbody2D rb = collider.attachedRigidbody;
        if (rb != null && _affectedRB.Contains(rb))
        {
            if (rb != null && _gravityModifier != 0)
            {
                rb.gravityScale /= _gravityModifier;
            }
            _affectedRB.Remove(rb);
        }
    }
}
