/*
 * Registers an energy drain with the energy manager while the player's rigidbody is inside this
 * trigger and removes it on exit or disable. The positive-amount check keeps the drain from being
 * registered twice.
 */
using UnityEngine;

public class DrainEnergyOnTriggerStay : MonoBehaviour
{
	public float _staminaDrain;
	public bool _disableNativeRegen;
	private float _appliedEnergyDrain;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(this._appliedEnergyDrain <= 0f && other.attachedRigidbody == GameUtil.PlayerObject.GetComponent<Rigidbody2D>())
		{
			// With native regen disabled, the current regen rate is added on top, so a drain of 5
			// with a regen of 3 registers 8. The stored amount is the one removed later, so the
			// removal matches the registration even if the rate changes.
			this._appliedEnergyDrain = ((!this._disableNativeRegen) ? this._staminaDrain : (this._staminaDrain + GameUtil.EnergyManager._energyRegenRate));
			GameUtil.EnergyManager.AddEnergyDrain(this._appliedEnergyDrain);
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if(this._appliedEnergyDrain > 0f && other.attachedRigidbody == GameUtil.PlayerObject.GetComponent<Rigidbody2D>())
		{
			GameUtil.EnergyManager.RemoveEnergyDrain(this._appliedEnergyDrain);
			this._appliedEnergyDrain = 0f;
		}
	}

	private void OnDisable()
	{
		if(this._appliedEnergyDrain > 0f)
		{
			GameUtil.EnergyManager.RemoveEnergyDrain(this._appliedEnergyDrain);
			this._appliedEnergyDrain = 0f;
		}
	}
}
