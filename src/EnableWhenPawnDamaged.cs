/*
 * Activates a target object a set delay after the watched pawn is damaged, and is subscribed to
 * the pawn only while enabled.
 */
using UnityEngine;

public class EnableWhenPawnDamaged : MonoBehaviour {
    public Pawn _pawn;
    public GameObject _target;
    public float _delay = 1f;

    void OnEnable() {
        _pawn.Damaged += PawnDamaged;
    }

    void OnDisable() {
        _pawn.Damaged -= PawnDamaged;
    }

    void PawnDamaged(DamageDefine damageDefine) {
        Invoke("Activate", _delay);
    }

    void Activate() {
        _target.SetActive(true);
    }
}
