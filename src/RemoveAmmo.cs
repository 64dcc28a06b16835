/*
 * On each enable, subtracts _ammoToRemove from the gun's ammo, which is floored at zero.
 */
using UnityEngine;

public class RemoveAmmo : MonoBehaviour {

    public int _ammoToRemove = 1;

    void OnEnable() {
        GameUtil.GunManager.ammo -= _ammoToRemove;
    }
}
