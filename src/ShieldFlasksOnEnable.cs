/*
 * While enabled, flasks grant shield instead of healing, with the shield value scaled by
 * _shieldAmountModifier; disabling divides the factor out again. The description shows the factor
 * as a percentage, so 0.5 reads 50.
 */
using UnityEngine;

public class ShieldFlasksOnEnable : IUIperkDescription {
	[Tooltip("1.0f = 100% heal from a normal healing (now shield) flask")]
	public float _shieldAmountModifier = 1f;

	void OnEnable() {
		GameUtil.HealingManager.useShiedValueInstead = true;
		GameUtil.HealingManager.shiedValueModifer *= this._shieldAmountModifier;
	}
	
	void OnDisable() {
		GameUtil.HealingManager.useShiedValueInstead = false;
		GameUtil.HealingManager.shiedValueModifer /= this._shieldAmountModifier;
	}

	public override string  GetDescriptionValue()
	{
		return (this._shieldAmountModifier * 100).ToString();
	}
}
