/*
 * Scales the currency manager's drop-chance modifier for one reward type, per listed bundle type,
 * while the component is enabled, and divides the factor back out on disable. Each pass reads the
 * stored value, combines it with the entry's factor and writes the result through SetOddModifier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModifyRewardOddsOnEnable : IUIperkDescription {
	[Serializable]
	private class ModifierData {
		public RewardBundle.BundleType		_rewardBundleType	= RewardBundle.BundleType.ALL;

        [Tooltip("1 = 100% Use this to increase or decrease shards droprate. For example, to increase drop rate of 25%, set dropChanceModifier=1.25")]
		public float						_dropChanceModifier = 1.0f;
	}
	
	[SerializeField]
	private RewardType					_rewardType;

	[SerializeField]
	private List<ModifierData>			_modifiers			= new List<ModifierData>();

	
	
	private void OnEnable() {
		foreach (ModifierData data in this._modifiers) {
			float modifier = data._dropChanceModifier;
			if (GameUtil.CurrencyManager.dropChanceModifiers.ContainsKey(this._rewardType) &&
			    GameUtil.CurrencyManager.dropChanceModifiers[this._rewardType].ContainsKey(data._rewardBundleType)) {
				modifier = GameUtil.CurrencyManager.dropChanceModifiers[this._rewardType][data._rewardBundleType];
				// A zero factor leaves the stored value untouched, so OnDisable never divides by
				// zero.
				if (data._dropChanceModifier != 0) {
					modifier *= data._dropChanceModifier;
				}
			}
			GameUtil.CurrencyManager.SetOddModifier(this._rewardType, data._rewardBundleType, modifier);
		}
	}

	private void OnDisable() {
		foreach (ModifierData data in this._modifiers) {
			float modifier = 1.0f;
			if (GameUtil.CurrencyManager.dropChanceModifiers.ContainsKey(this._rewardType) &&
				GameUtil.CurrencyManager.dropChanceModifiers[this._rewardType].ContainsKey(data._rewardBundleType)) {
				modifier = GameUtil.CurrencyManager.dropChanceModifiers[this._rewardType][data._rewardBundleType];
				if (data._dropChanceModifier != 0) {
					// Undoes OnEnable. With no stored entry, enable stores the factor itself, say
					// 1.25; disable then reads 1.25 and divides it back to 1.
					modifier /= data._dropChanceModifier;
				}
			}
			
			GameUtil.CurrencyManager.SetOddModifier(this._rewardType, data._rewardBundleType, modifier);
		}
	}

	public override string GetDescriptionValue()
	{
		// Reads only the first entry, so the list must not be empty. Factors of 1.25 and 0.75 both
		// give 25.
		return Mathf.Abs((this._modifiers[0]._dropChanceModifier - 1) * 100).ToString();
	}

}
