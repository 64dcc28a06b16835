using System;
using TMPro;
using UnityEngine;

//This custom code is for when the panel is obtained, it auto updates without recalled it
public class PlayerStats : MonoBehaviour
{
	public TMP_Text _armorValueHolder;
	public TMP_Text _healthValueHolder;
	public TMP_Text _shieldValueHolder;
	public TMP_Text _luckValueHolder;
	public TMP_Text _damageValueHolder;
	public TMP_Text _gunDamageValueHolder;
	public TMP_Text _critChanceValueHolder;
	public TMP_Text _critDamageValueHolder;
	public TMP_Text _maxEnergyValueHolder;
	public TMP_Text _energyRegenValueHolder;
	public TMP_Text _shieldRegenValueHolder;
	public TMP_Text _shieldDowntimeValueHolder;
	public TMP_Text _maxAmmoValueHolder;
	public TMP_Text _maxElixirValueHolder;
	public TMP_Text _elixirHealingValueHolder;

	//To format the time and number so it only shows 1 number after the dot
	private string floatFormat = "n1";
	private string integerFormat = "f0";

	void OnEnable()
	{
		GameUtil.UpgradeManager.OnUpgradeChanged += OnUpgradeChanged;    // -> Whenever an value of the player stat changes, it gets updated
		SaveManager.GetInstance().currentSaveGame.perkData.AfterEverythingActiveChanged += OnPerkChanged;     // -> Whenever a perk threshold gets reached or any perk changes ->It gets updated
		// Filled in at once so the panel is correct before any change event fires.
		OnUpgradeChanged();
	}

	/// <summary>
	/// Perk index and type are ignored; every perk change redraws all stats.
	/// </summary>
	void OnPerkChanged(PerkType perkType, int index)
	{
		OnUpgradeChanged();
	}

	void OnDisable()
	{
		// Unsubscribing on disable keeps a hidden panel from updating and from being held by the
		// events.
		GameUtil.UpgradeManager.OnUpgradeChanged -= OnUpgradeChanged;
		SaveManager.GetInstance().currentSaveGame.perkData.AfterEverythingActiveChanged -= OnPerkChanged;
	}

	void OnUpgradeChanged()
	{
		_healthValueHolder.text = GetPlayerStat(Stats.HEALTH);
		_shieldValueHolder.text = GetPlayerStat(Stats.SHIELD);
		_damageValueHolder.text = GetPlayerStat(Stats.DAMAGE);
		_gunDamageValueHolder.text = GetPlayerStat(Stats.GUN_DAMAGE);
		_armorValueHolder.text = GetPlayerStat(Stats.ARMOR);
		_critChanceValueHolder.text = GetPlayerStat(Stats.CRIT_CHANCE);
		_critDamageValueHolder.text = GetPlayerStat(Stats.CRIT_DAMAGE);
		_luckValueHolder.text = GetPlayerStat(Stats.LUCK);
		_maxElixirValueHolder.text = GetPlayerStat(Stats.MAX_ELIXIR);
		_maxEnergyValueHolder.text = GetPlayerStat(Stats.MAX_ENERGY);
		_maxAmmoValueHolder.text = GetPlayerStat(Stats.MAX_AMMO);
		_energyRegenValueHolder.text = GetPlayerStat(Stats.ENERGY_REGEN);
		_shieldRegenValueHolder.text = GetPlayerStat(Stats.SHIELD_REGEN);
		_shieldDowntimeValueHolder.text = GetPlayerStat(Stats.SHIELD_DOWNTIME);
		_elixirHealingValueHolder.text = GetPlayerStat(Stats.ELIXIR_HEALING);
	}

	public string GetPlayerStat(Stats stat)
	{ 
		// Searches for the index of the damage modifier in the _damageModifiers list
		Pawn.DamageModifier redMeleeModifier = GameUtil.PlayerPawn._damageModifiers.Find(p => p.type == DamageType.RED_MELEE_ATTACK);
		Pawn.DamageModifier redRangeModifier = GameUtil.PlayerPawn._damageModifiers.Find(p => p.type == DamageType.RED_RANGE_ATTACK);

		switch (stat)
		{
			case Stats.ARMOR:
				// Armor shows the small armor upgrade times the armor multiplier upgrade, e.g. 5 *
				// 1.2 shows 6.
				return (GameUtil.UpgradeManager.GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_S_ARMOR) *
					GameUtil.UpgradeManager.GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_ARMOR_MULTIPLIER)).ToString(integerFormat);	// -> Multiplies the armor upgrade with the armor multiplier upgrade
			case Stats.CRIT_CHANCE:
				// A crit chance of 0.25 shows as 25%.
				return (100*redMeleeModifier.critChance).ToString(integerFormat) + "%";			// -> Shows the melee critical chance as a percentage
			case Stats.CRIT_DAMAGE:
				return (100*redMeleeModifier.critMultiplier).ToString(integerFormat) + "%";		// -> Shows the melee critical multiplier as a percentage
			case Stats.DAMAGE:
				// Melee damage is scaled by 10, e.g. base 1.5 and bonus 2 give 30.
				return (10*redMeleeModifier.baseMultiplierBonus * redMeleeModifier.multiplierBonus).ToString(integerFormat);
			case Stats.ELIXIR_HEALING:				
				return GameUtil.HealingManager.healValue.ToString(integerFormat);				// -> Shows the max Nuons that the healing can have (Not how many are in the last healing item)
			case Stats.ENERGY_REGEN:
				return GameUtil.EnergyManager._energyRegenRate.ToString(floatFormat) + "/" + GameUtil.LocalizeText("SkillTree.Unit.Seconds"); // -> Shows the Nuons the Energy recharger regenerates every second
			case Stats.GUN_DAMAGE:
				// With the ability flag set, range damage uses factor 150 instead of 100, e.g. 1 *
				// 1 shows 150 instead of 100.
				if (SaveManager.GetInstance().currentSaveGame.HasFlag(GameFlag.ABILITY_RESIST_GUN, false))
				{
					return (150 * redRangeModifier.baseMultiplierBonus * redRangeModifier.multiplierBonus).ToString(integerFormat); // -> 50% More range damage if the synchro ability is acquired
				}
				else
				{
					return (100 * redRangeModifier.baseMultiplierBonus * redRangeModifier.multiplierBonus).ToString(integerFormat); // -> Multiplies range damage by %bonus of Range
				}
			case Stats.HEALTH:
				return GameUtil.PlayerPawn.maxHealth.ToString(integerFormat);					// -> Shows how many health the player has
			case Stats.LUCK:
				return (GameUtil.CurrencyManager.globalValueModifier * 100).ToString(integerFormat)+"%"; // -> Shows the global currency value modifier as a percentage
			case Stats.MAX_AMMO:
				return GameUtil.GunManager.maxAmmo.ToString(integerFormat);						// -> Shows the maximum amount of bullets the gun can have
			case Stats.MAX_ELIXIR:
				return GameUtil.HealingManager.maxHealItem.ToString(integerFormat);				// -> Shows max healing items 
			case Stats.MAX_ENERGY:
				return GameUtil.EnergyManager.maxEnergy.ToString(integerFormat);				// -> Shows the maximum energy the player has
			case Stats.SHIELD:
				// The cast assumes the player's shield is a RegeneratingShield; any other type
				// throws here.
				return ((RegeneratingShield)GameUtil.PlayerPawn._shield).maxShieldValue.ToString(integerFormat); // -> Shows the max shield value the player has
			case Stats.SHIELD_DOWNTIME:
				return ((RegeneratingShield)GameUtil.PlayerPawn._shield).shieldRegenTime.ToString(floatFormat) + " " + GameUtil.LocalizeText("SkillTree.Unit.Seconds"); // -> Shows the time before the shield regenerates 
			case Stats.SHIELD_REGEN:
				return ((RegeneratingShield)GameUtil.PlayerPawn._shield).shieldRegenRate.ToString(floatFormat) + "/"+ GameUtil.LocalizeText("SkillTree.Unit.Seconds"); // -> Shows the shield according to time it regenerates
			default:
				// A stat without a case gives an empty text.
				return string.Empty;
		}
	}

	public enum Stats
	{
		HEALTH,
		SHIELD,
		DAMAGE,
		GUN_DAMAGE,
		ARMOR,
		CRIT_CHANCE,
		CRIT_DAMAGE,
		LUCK,
		MAX_ELIXIR,
		MAX_ENERGY,
		MAX_AMMO,
		ELIXIR_HEALING,
		SHIELD_REGEN,
		ENERGY_REGEN,
		SHIELD_DOWNTIME,
	}
}
