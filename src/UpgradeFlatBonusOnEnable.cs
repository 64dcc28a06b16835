/*
 * Adds _flatBonus to one upgrade's flat bonus while enabled and takes it away on disable. It
 * reapplies the upgrade state each time, passing _preservePlayerState.
 */
using UnityEngine;
public class UpgradeFlatBonusOnEnable : IUIperkDescription
{
    [Header("Attribute receiving the flat bonus")]
    public UpgradeData.UpgradeType _upgradeType;
    // will effectively modify the attribute
    [Tooltip("Use this to add a flat bonus, for example, flatbonus = 3 bullets for UPGRADE_M_GUN_AMMO or flatbonus = 25 % crit chance for UPGRADE_M_CRIT_CHANCE")]
    public float _flatBonus; 

    public bool _preservePlayerState;
    private void OnEnable()
    {
        UpgradeManager.UpgradeDefine currentUpgrade = GameUtil.UpgradeManager.GetUpgradeDefine(_upgradeType);
        currentUpgrade.flatBonus += _flatBonus;
        GameUtil.UpgradeManager.ApplyUpgradeStateToGame(_preservePlayerState);
    }

    private void OnDisable()
    {
        UpgradeManager.UpgradeDefine currentUpgrade = GameUtil.UpgradeManager.GetUpgradeDefine(_upgradeType);
        currentUpgrade.flatBonus -= _flatBonus;
        GameUtil.UpgradeManager.ApplyUpgradeStateToGame(_preservePlayerState);
    }
	public override string GetDescriptionValue()
	{
		// Shows the raw bonus, such as "3" for a bonus of 3 bullets.
		return _flatBonus.ToString();	
	}
}
