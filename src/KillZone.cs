/*
 * Kills pawns whose rigidbody collides with or enters this zone. Players, bosses, minibosses,
 * miscellaneous pawns and listed exception bodies are spared.
 */
using System.Collections.Generic;
using UnityEngine;

public class KillZone : MonoBehaviour
{
    public List<Rigidbody2D> _exceptions = new List<Rigidbody2D>();

    void OnCollisionEnter2D(Collision2D other)
    {
        if(other.collider.attachedRigidbody != null)
        {
            KillEntity(other.collider.attachedRigidbody);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.attachedRigidbody != null)
        {
            KillEntity(other.attachedRigidbody);
        }
    }

    void KillEntity(Rigidbody2D rigidbody)
    {
        // The pawn is searched under the rigidbody, so a hit on any child collider of that body
        // counts.
        Pawn pawn = rigidbody.GetComponentInChildren<Pawn>();
        if (pawn != null)
        {
            if (pawn._pawnType != PawnType.PAWN_MISC
                && pawn._pawnType != PawnType.PAWN_PLAYER
                && pawn._pawnType != PawnType.PAWN_BOSS
                && pawn._pawnType != PawnType.PAWN_MINIBOSS)
            {
                if(_exceptions.Count == 0 || !_exceptions.Contains(rigidbody))
                {
                    pawn.KillPawn();
                }
            }
        }
    }
}
