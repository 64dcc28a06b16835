/*
 * Uses the same pattern against dropValueModifiers and SetValueModifier. Per bundle type, it
 * multiplies the stored drop-value modifier by the entry's factor on enable and divides it out on
 * disable. It stores the factor itself when no value exists yet, and stores 1 when disabling
 * without one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModifyRewardValueOnEnable : IUIperkDescription {
	[Serializable]
	private class ModifierData {
		public RewardBundle.BundleType		_rewardBundleType	= RewardBundle.BundleType.ALL;

        [Tooltip("1 = 100% Use this to increase or decrease shards drop value . For example, to increase the value of a drop by 25 percent, set dropValueModifier=1.25")]
		public float						_dropValueModifier = 1.0f;
	}
	
	[SerializeField]
	private RewardType					_rewardType;

	[SerializeField]
	private List<ModifierData>			_modifiers			= new List<ModifierData>();

	private void OnEnable() {
		foreach (ModifierData data in this._modifiers) {
			float modifier = data._dropValueModifier;
			if (GameUtil.CurrencyManager.dropValueModifiers.ContainsKey(this._rewardType) &&
			    GameUtil.CurrencyManager.dropValueModifiers[this._rewardType].ContainsKey(data._rewardBundleType)) {
				modifier = GameUtil.CurrencyManager.dropValueModifiers[this._rewardType][data._rewardBundleType];
				// Zero factors are skipped here and in OnDisable, so the later division cannot be
				// by zero.
				if (data._dropValueModifier != 0) {
					modifier *= data._dropValueModifier;
				}
			}
			GameUtil.CurrencyManager.SetValueModifier(this._rewardType, data._rewardBundleType, modifier);
		}
	}

	private void OnDisable() {
		foreach (ModifierData data in this._modifiers) {
			float modifier = 1.0f;
			if (GameUtil.CurrencyManager.dropValueModifiers.ContainsKey(this._rewardType) &&
				GameUtil.CurrencyManager.dropValueModifiers[this._rewardType].ContainsKey(data._rewardBundleType)) {
				modifier = GameUtil.CurrencyManager.dropValueModifiers[this._rewardType][data._rewardBundleType];
				if (data._dropValueModifier != 0) {
					modifier /= data._dropValueModifier;
				}
			}
			
			GameUtil.CurrencyManager.SetValueModifier(this._rewardType, data._rewardBundleType, modifier);
		}
	}

	public override string GetDescriptionValue()
	{
		// Rounds the percentage before taking its magnitude, so float error in a factor such as
		// 1.15 still prints as 15. Needs at least one entry.
		return Mathf.Abs(Mathf.Round((this._modifiers[0]._dropValueModifier - 1) * 100)).ToString();
	}

}
