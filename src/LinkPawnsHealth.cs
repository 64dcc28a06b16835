/*
 * Keeps a group of pawns at one shared health value. Start copies the first pawn's health to all
 * of them, and any reported change is written to every pawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class LinkPawnsHealth : MonoBehaviour {
    public List<Pawn> _pawns = new List<Pawn>();

    void Start() {
        foreach(Pawn p in _pawns) {
            p.health = _pawns[0].health;
            p.ValueChanged += HealthChanged;
        }
    }

    void OnDestroy() {
        foreach(Pawn p in _pawns) {
            if (p != null)
                p.ValueChanged -= HealthChanged;
        }
    }

    /// <summary>
    /// Pawn.health does not notify when it is given an unchanged value, so the echo from these
    /// writes stops once every pawn holds newHealth.
    /// </summary>
    void HealthChanged(float healthChange, float newHealth) {
        foreach(Pawn p in _pawns) {
            if (p != null)
                p.health = newHealth;
        }        
    }
}
