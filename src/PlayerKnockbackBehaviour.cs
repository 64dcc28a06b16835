/*
 * Player knockback that returns the player's collider object to the PLAYER layer once it ends.
 */
using UnityEngine;

public class PlayerKnockbackBehaviour : KnockbackBehaviour
{
    public Collider2D _playerCollider;

    protected override void InitiateInternal()
    {
       base.InitiateInternal();
    }

    protected override void TerminateInternal()
    {
        base.TerminateInternal();
        _playerCollider.gameObject.layer = (int) LayerType.PLAYER;
    }
}
