/*
 * Refills the pawn to max health through its setter whenever this component is disabled.
 */
using UnityEngine;

public class RestorePawnOnDisable : MonoBehaviour {
    public Pawn _pawn;

    void OnDisable() {
        _pawn.health = _pawn.maxHealth;
    }
}
