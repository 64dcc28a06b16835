/*
 * Sets the target's scale from the pawn's health: _minScale at full health and _maxScale at zero.
 * It updates at Start and after each Damaged event while enabled, so health changes not raised
 * through Damaged are not shown until the next hit.
 */
using UnityEngine;

public class ScaleBaseOnPawnHealth : MonoBehaviour {
    public Pawn _pawn;
    public Transform _objectToScale;
    public Vector2 _minScale;
    public Vector2 _maxScale;

    void Start() {
        _objectToScale.transform.localScale = Vector2.Lerp(_maxScale, _minScale, _pawn.GetProgress());
    }

    void OnEnable() {
        _pawn.Damaged += PawnDamaged;
    }

    void OnDisable() {
        _pawn.Damaged -= PawnDamaged;
    }

    void PawnDamaged(DamageDefine damageDefine) {
        _objectToScale.transform.localScale = Vector2.Lerp(_maxScale, _minScale, _pawn.GetProgress());
    }
}
