/*
 * Multiplies one upgrade's modifier by _upgradeModifier while enabled and divides it back out on
 * disable. It reapplies the upgrade state each time, passing _preservePlayerState.
 */
using UnityEngine;
public class UpgradeModifierOnEnable : IUIperkDescription
{
    [Header("Attribute receiving the modifier application")]
    public UpgradeData.UpgradeType _upgradeType;
    // will effectively modify the attribute
    [Header("Ugrade modifier to apply (1.0 = 100%), do not put 0 or a negative number (use 0.001 instead)")]
    [Tooltip("Use this to modify the Type attribute. For example, max health attribute: 100 current max hp * 0.9 modifier = 90 new max hp")]
    public float _upgradeModifier = 1.0f;
    // used for non live repositionning of playerUI
    public bool _preservePlayerState;

    private void OnEnable()
    {
        UpgradeManager.UpgradeDefine currentUpgrade = GameUtil.UpgradeManager.GetUpgradeDefine(_upgradeType);
        // A value of zero or below is replaced by 1, which means no change. The division in
        // OnDisable then never divides by zero or flips the sign.
        if (_upgradeModifier <= 0)
            _upgradeModifier = 1.0f;
        currentUpgrade.modifier *= _upgradeModifier;
        GameUtil.UpgradeManager.ApplyUpgradeStateToGame(_preservePlayerState);
    }

    private void OnDisable()
    {
        UpgradeManager.UpgradeDefine currentUpgrade = GameUtil.UpgradeManager.GetUpgradeDefine(_upgradeType);
        if (_upgradeModifier <= 0)
            _upgradeModifier = 1.0f;
        currentUpgrade.modifier /= _upgradeModifier;
        GameUtil.UpgradeManager.ApplyUpgradeStateToGame(_preservePlayerState);
    }

	public override string GetDescriptionValue()
	{
        // Shows the change as a percent without sign: 1.25 gives "25", and 0.75 also gives "25".
        return Mathf.Abs((_upgradeModifier - 1.0f) * 100).ToString();
	}
}
