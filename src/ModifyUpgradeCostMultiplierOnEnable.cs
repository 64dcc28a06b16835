/*
 * Replaces the shared upgrade cost multiplier while this object is enabled. It saves the previous
 * value on enable and writes it back on disable.
 */
using UnityEngine;

public class ModifyUpgradeCostMultiplierOnEnable : MonoBehaviour
{
    float _oldCostMultiplier;

    public float _newCostMultiplier = 0.8f;
	void OnEnable () {
        _oldCostMultiplier = GameUtil.UpgradeManager.costMultiplier;
        GameUtil.UpgradeManager.costMultiplier = _newCostMultiplier;
	}	
    void OnDisable()
    {
        GameUtil.UpgradeManager.costMultiplier = _oldCostMultiplier;
    }
}
