/*
 * Activates an object whenever the pawn deals positive damage to a target without a DODGEABLE
 * immunity. It subscribes at Start, unsubscribes on destroy, and never deactivates the object.
 */
using UnityEngine;

public class ToggleWhenPawnDealtDamage : MonoBehaviour {
    public Pawn _pawn;
    public GameObject _objectToToggle;
	
    void Start()  {
        _pawn.DealtDamage += DamageEventHandler;
    }
	
    void OnDestroy() {
        _pawn.DealtDamage -= DamageEventHandler;
    }
	
    void DamageEventHandler(DamageDefine damageDefine, Pawn target) {
        if (damageDefine.damage > 0f && !target._damageImmunities.Contains(DamageType.DODGEABLE)) {
            _objectToToggle.SetActive(true);
        }
    }
}
