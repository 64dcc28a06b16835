/*
 * Default pathfinder: returns the destination unchanged, ignoring origin and collider.
 */
using UnityEngine;

public class BasePathfinder : MonoBehaviour {
    public virtual Vector2 CalculateTargetPoint(Vector2 origin, Vector2 destination, Collider2D referenceCollider) {
        return destination;
    }
}
