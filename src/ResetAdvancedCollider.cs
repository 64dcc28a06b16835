/*
 * Resets the assigned AdvancedCollider's colliders every time this component is enabled.
 */
using UnityEngine;

public class ResetAdvancedCollider : MonoBehaviour {

    public AdvancedCollider _advancedCollider;

    void OnEnable()
    {
        _advancedCollider.ResetColliders();
    }
}
