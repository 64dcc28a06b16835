/*
 * Activates every listed teleporter except the one at the current index, and then by default
 * deactivates its own object.
 */
using UnityEngine;

public class EnableTeleportersOnCondition : EnableGameObjectsOnCondition {
    int _currentTeleporterIndex = 0;
    public bool _deactivateAfterEnable = true;

    public int currentTeleporterIndex {
        get {
            return _currentTeleporterIndex;
        }

        set {
            _currentTeleporterIndex = value;
        }
    }

    public Transform GetTeleportPoint() {
        // Picks a random child, since the integer Range excludes its maximum. The stored index
        // then makes the next OnEnable leave the list entry with that same index switched off.
        int randomIndex = UnityEngine.Random.Range(0, transform.childCount);
        currentTeleporterIndex = randomIndex;
        return transform.GetChild(currentTeleporterIndex);
    }

    protected override void OnEnable() {
        base.OnEnable();

        if(_deactivateAfterEnable) {
            gameObject.SetActive(false);
        }
    }

    protected override bool Condition(int index) {
        return _currentTeleporterIndex != index;
    }
}
