/*
 * Forces the player's max health to _value while enabled and caps it again every frame. Disabling
 * restores max health from the two health upgrades.
 */
using UnityEngine;

public class SetPlayerMaxHealthToValue : MonoBehaviour {
	public float		_value;
	private void OnEnable()
	{
		GameUtil.PlayerPawn.maxHealth			= this._value;
	}
		
	private void OnDisable()
	{
		float previousHealth						= GameUtil.PlayerPawn.maxHealth;
		GameUtil.PlayerPawn.maxHealth 				= GameUtil.UpgradeManager.GetUpgradeValue (UpgradeData.UpgradeType.UPGRADE_S_HEALTH) * 
			GameUtil.UpgradeManager.GetUpgradeValue (UpgradeData.UpgradeType.UPGRADE_L_HEALTH_MULTIPLIER);
		
		// Current health keeps its ratio to max: 40 of 50 becomes 80 when max returns to 100.
		float multipler 							= GameUtil.PlayerPawn.maxHealth / previousHealth;
		GameUtil.PlayerPawn.health					*= multipler;
	}

	private void Update() {
		if (GameUtil.PlayerPawn.maxHealth > this._value)
		{
			GameUtil.PlayerPawn.maxHealth = this._value;		
		}
	}

}
