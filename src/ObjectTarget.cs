/*
 * Base target provider: both lookups return this component's own game object.
 */
using UnityEngine;

public class ObjectTarget : MonoBehaviour {
    public virtual GameObject GetTarget() {
        return this.gameObject;
    }

    public virtual GameObject GetClosestTarget (Transform requestSource, float maxDistance = float.MaxValue) {
        return this.gameObject;
    }
}
