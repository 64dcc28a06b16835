/*
 * Deactivates its own game object shortly after the watched pawn takes damage, and is subscribed
 * to the pawn only while enabled.
 */
using UnityEngine;

public class DisableWhenPawnDamaged : MonoBehaviour {
    public Pawn _pawn;
    public bool _preventFarOdinLance;

    void OnEnable() {
        _pawn.Damaged += PawnDamaged;
    }

    void OnDisable() {
        _pawn.Damaged -= PawnDamaged;
    }

    void PawnDamaged(DamageDefine damageDefine) {
        // With the flag set, hits taken while the player is more than 20 units away are ignored.
        if (_preventFarOdinLance && Vector2.Distance(GameUtil.PlayerObject.transform.position, transform.position) > 20) {
            return;
        }
        Invoke("Deactivate", 0.01f);
    }

    void Deactivate() {
        gameObject.SetActive(false);
    }
}
