/*
 * While enabled, adds extra ammo capacity and refills ammo to maxAmmo on enable. Disabling removes
 * the capacity but leaves current ammo untouched.
 */
using UnityEngine;

public class ModifyMaxAmmoOnEnable : MonoBehaviour {

	[Tooltip("Use this to add ammos to the current ammo count, for example 5 (currentAmmo) + 7(perkAmmo) = 12 new ammo count")]
	public int _perkAmmo = 7;

	void OnEnable () {
		GameUtil.GunManager.extraAmmo += _perkAmmo;
		GameUtil.GunManager.ammo = GameUtil.GunManager.maxAmmo;
	}
	void OnDisable () {
		GameUtil.GunManager.extraAmmo -= _perkAmmo;
	}
}
