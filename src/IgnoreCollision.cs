/*
 * At Start, disables contact between every 2D collider on this object or its children and each
 * listed collider.
 */
using UnityEngine;

public class IgnoreCollision : MonoBehaviour
{
    public Collider2D[] _collidersToIgnore;

    void Start()
    {
        foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
        {
            foreach (Collider2D colliderToIgnore in _collidersToIgnore)
            {
                Physics2D.IgnoreCollision(collider, colliderToIgnore);
            }
        }
    }
}
