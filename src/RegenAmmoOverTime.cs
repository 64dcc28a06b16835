/*
 * While the gun holds less than max ammo, adds _ammoToAddOverTime each time the timer passes
 * _regenTime seconds. At full ammo the timer pauses, and the description shows the interval.
 */
using UnityEngine;

public class RegenAmmoOverTime : IUIperkDescription {

	private float						_regenTimer;

	public int 							_ammoToAddOverTime = 1;
	public float 						_regenTime = 10.0f;

	void Update() {
		if (GameUtil.GunManager != null && GameUtil.GunManager.ammo < GameUtil.GunManager.maxAmmo) {
			if (this._regenTimer < this._regenTime) {
				this._regenTimer += Time.deltaTime;
			} else {
				this._regenTimer = 0.0f;
				GameUtil.GunManager.ammo += this._ammoToAddOverTime;
			}
		}
	}

	public override string  GetDescriptionValue()
	{
		return this._regenTime.ToString();
	}

}
