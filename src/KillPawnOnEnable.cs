/*
 * Kills the assigned pawn each time this component becomes enabled.
 */
using UnityEngine;

public class KillPawnOnEnable : MonoBehaviour
{
    public Pawn pawn;

    void OnEnable()
    {
        pawn.KillPawn();
    }
}
