/*
 * Moves a share of one upgrade attribute's value into another attribute while the component is
 * enabled, by scaling the target attribute's modifier in the upgrade manager. Enabling subscribes
 * to perk and skill-tree events and applies the conversion. Disabling unsubscribes and divides the
 * factor back out. newModifier holds the factor currently folded into the target, so every refresh
 * must come after a reset, as both event handlers do.
 */
using UnityEngine;
using System;

public class ConvertAttributeOnEnable : IUIperkDescription {

	[Header("Converted attribute")]
	[Tooltip("Conversion based calculations. For example, 3 points of  maxHealth goes into  2 points of maxShield ( 66 % ratio) ")]
	public UpgradeData.UpgradeType _baseType;
	[Header("Conversion target attribute")]
	[Tooltip("Attribute recieving the conversion calculations")]
	public UpgradeData.UpgradeType _targetType;

	public int _basePointsConverted =3;
	public int _targetPointsConverted=2;
	private float newModifier=1;

	private void OnEnable ()
	{
		SaveManager.GetInstance().currentSaveGame.perkData.AfterActivePerksChanged+= LatePerkActiveChanged;
		SaveManager.GetInstance().currentSaveGame.perkData.SkillTreeNodeBought+= RefreshOnNodeBought;
		RefreshConversion();
	}

	private void OnDisable()
	{
		SaveManager.GetInstance().currentSaveGame.perkData.AfterActivePerksChanged-= LatePerkActiveChanged;
		SaveManager.GetInstance().currentSaveGame.perkData.SkillTreeNodeBought-= RefreshOnNodeBought;
		ResetConversion();
	}

	void RefreshConversion()
	{
		UpgradeManager.UpgradeDefine targetUpgradeDefine = GameUtil.UpgradeManager.GetUpgradeDefine(_targetType);
		// Decimal division avoids float error, and the ratio is rounded to two places: 2 target
		// points for 3 base points give 0.67.
		decimal convertedRatio =  Math.Round((decimal)_targetPointsConverted/(decimal)_basePointsConverted,2,MidpointRounding.AwayFromZero);
		float convertedStat = GameUtil.UpgradeManager.GetUpgradeValue(_baseType)*(float)convertedRatio;
		float targetValue = GameUtil.UpgradeManager.GetUpgradeValue(_targetType);
		float newValue= targetValue+convertedStat;

		// This is the factor that takes the target from its current value to value + converted.
		// For example, target 100 and base 30 give 30*0.67=20.1, and the factor is 1.201. A target
		// value of zero can't be scaled, so its factor stays 1.
		if (targetValue != 0f) newModifier *= newValue/targetValue;
		targetUpgradeDefine.modifier *= newModifier ;
		GameUtil.UpgradeManager.ApplyUpgradeStateToGame(false);
	}

	void ResetConversion()
	{
		UpgradeManager.UpgradeDefine targetUpgradeDefine = GameUtil.UpgradeManager.GetUpgradeDefine(_targetType);
		// Dividing by the stored factor undoes the multiplication done in RefreshConversion.
		// Putting it back to 1 lets the next refresh start from the unconverted modifier.
		targetUpgradeDefine.modifier /= newModifier;
		newModifier=1;
		GameUtil.UpgradeManager.ApplyUpgradeStateToGame(false);
	}

	void LatePerkActiveChanged (PerkType type, int index)
	{
		ResetConversion();
		RefreshConversion();
	}

	void RefreshOnNodeBought(UpgradeData.UpgradeType type,int newRank)
	{
		// Only a purchase on either of the two attributes changes the inputs, so other nodes are
		// ignored.
		if (type == _baseType || type == _targetType)
		{
			ResetConversion();
			RefreshConversion();
		}
	}

	public override string GetDescriptionValue ()
	{
		// The ratio here is not rounded: 2 and 3 give about 66.67, not 67.
		return (100f*_targetPointsConverted/_basePointsConverted).ToString ();
	}

}
