/*
 * While enabled, multiplies an upgrade define's modifier by a factor meant to bring that upgrade's
 * value to _valueAimed, and divides the factor back out on disable.
 */
using UnityEngine;

public class SetModifierToSpecificValueOnEnable : IUIperkDescription {
    public UpgradeData.UpgradeType							_upgradeType;
	public float											_valueAimed					= 1.0f;

	private float											_modifierToObtainValueAimed	= 1.0f;

    private void OnEnable()
    {
		this.RefreshModifier ();
    }

    private void OnDisable()
    {
		this.ResetModifier ();
    }

	private void LatePerkActiveChanged(PerkType type, int index) {
		CancelInvoke();
		this.ResetModifier();
		this.RefreshModifier();
	}

	private void RefreshModifier() {
		UpgradeManager.UpgradeDefine define = GameUtil.UpgradeManager.GetUpgradeDefine(this._upgradeType);
		// The factor is the aimed value over the current value, so aiming for 100 from 50 gives 2.
		// ResetModifier divides by that same factor and then sets it back to 1.
		this._modifierToObtainValueAimed = this._valueAimed / GameUtil.UpgradeManager.GetUpgradeValue(this._upgradeType);

		define.modifier *= this._modifierToObtainValueAimed;
		GameUtil.UpgradeManager.ApplyUpgradeStateToGame();
	}
	
	private void ResetModifier() {
		UpgradeManager.UpgradeDefine define = GameUtil.UpgradeManager.GetUpgradeDefine(this._upgradeType);

		define.modifier /= this._modifierToObtainValueAimed;
		this._modifierToObtainValueAimed = 1;
		GameUtil.UpgradeManager.ApplyUpgradeStateToGame();
	}

	public override string  GetDescriptionValue()
	{
		return this._valueAimed.ToString();
	}
}
