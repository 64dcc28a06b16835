/*
 * On enable, refills the player's health, shield if present, healing items, ammo and energy to
 * their maximums.
 */
using UnityEngine;

public class RestorePlayer : MonoBehaviour
{
	private void OnEnable()
	{
		GameUtil.PlayerPawn.health = GameUtil.PlayerPawn.maxHealth;
		if (GameUtil.PlayerPawn._shield != null)
		{
			GameUtil.PlayerPawn._shield.RestoreShield();
		}
		GameUtil.HealingManager.nbHealItem = GameUtil.HealingManager.maxHealItem;
		GameUtil.GunManager.ammo = GameUtil.GunManager.maxAmmo;
		GameUtil.EnergyManager.energy = GameUtil.EnergyManager.maxEnergy;
	}
}
