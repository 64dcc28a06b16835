/*
 * Shows _enableIfFull while the gun's ammo is at least maxAmmo and _enableIfNotFull otherwise,
 * rechecking on each ValueChanged event while enabled.
 */
using UnityEngine;

public class EnableIfAmmoFull : MonoBehaviour {

    public GameObject _enableIfFull;

    public GameObject _enableIfNotFull;

    void OnEnable () {
        GameUtil.GunManager.ValueChanged += UpdateState;
        // The arguments are unused, and this call sets both objects as soon as the component is
        // enabled.
        UpdateState(0, 0);
    }

    void OnDisable() {
        GameUtil.GunManager.ValueChanged -= UpdateState;
    }

    void UpdateState(float ammoChange, float newAmmo) {
        bool ammoFull = GameUtil.GunManager.ammo >= GameUtil.GunManager.maxAmmo;
        if (_enableIfFull) {
            _enableIfFull.SetActive(ammoFull);
        }
        if (_enableIfNotFull) {
            _enableIfNotFull.SetActive(!ammoFull);
        }
    }
}
