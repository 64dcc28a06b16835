/*
 * Turns a gong on when a red melee attack strikes it, and stores a save flag so the on state comes
 * back whenever the object is re-enabled. Hits arrive through both collision and trigger
 * callbacks. Each hit is checked against the DamageOnCollide components on the collider's parent.
 * Every qualifying hit also restarts the hit-reaction objects, even after the gong is already on.
 */
using UnityEngine;

public class DLC3Gong : MonoBehaviour {

    public GameFlag _gongFlag;

    public GameObject[] _enableWhenOn;
    public GameObject[] _enableWhenHit;

    void OnEnable() {
        if(SaveManager.GetInstance().currentSaveGame.HasFlag(_gongFlag)) {
            GongIsOn();
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        TryGongHit(collision.collider);
    }

    void OnTriggerEnter2D(Collider2D collision) {
        TryGongHit(collision);
    }

    void TryGongHit(Collider2D collider) {
        // Only the parent's components are checked. A collider with no parent gets an empty array
        // and never counts as a hit.
        DamageOnCollide[] damageComponents = collider.transform.parent != null ? collider.transform.parent.GetComponents<DamageOnCollide>() : new DamageOnCollide[0];
        foreach(DamageOnCollide damage in damageComponents) {
            if((damage._damageType & DamageType.RED_MELEE_ATTACK) != 0) {
                GongWasHit();
                break;
            }
        }
    }

    void GongWasHit() {
        if(!SaveManager.GetInstance().currentSaveGame.HasFlag(_gongFlag)) {
            SaveManager.GetInstance().currentSaveGame.AddFlag(_gongFlag);
            GongIsOn();
        }

        for(int i = 0; i < _enableWhenHit.Length; ++i) {
			if(_enableWhenHit[i] != null) {
                // Turning each object off and then on makes its OnEnable run again, even if it was
                // already active.
                _enableWhenHit[i].gameObject.SetActive(false);
                _enableWhenHit[i].gameObject.SetActive(true);
            }
        }
    }

    void GongIsOn() {
        for(int i = 0; i < _enableWhenOn.Length; ++i) {
            if(_enableWhenOn[i] != null) {
                _enableWhenOn[i].gameObject.SetActive(true);
            }
        }
    }
}
