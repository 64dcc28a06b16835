/*
 * Shows a currency count and updates it from the global CurrencyManager's normal or elder change
 * event, as chosen by _isElderShard.
 */
using UnityEngine;

public class CurrencyUI : ChangingUIValue {
	public bool _isElderShard;
	
	protected override void RegisterListeners() {
		if(_isElderShard) {
			GameUtil.CurrencyManager.ElderCurrencyChanged += ValueChanged;
		} else {
			GameUtil.CurrencyManager.NormalCurrencyChanged += ValueChanged;
		}
	}
	
	protected override void UnregisterListeners() {
		if(_isElderShard) {
			GameUtil.CurrencyManager.ElderCurrencyChanged -= ValueChanged;
		} else {
			GameUtil.CurrencyManager.NormalCurrencyChanged -= ValueChanged;
		}
	}
	
    protected override void UpdateText() {
        if (_isElderShard) {
            // The elder text shows the raw fragment total followed by "/3", not the shard count.
            _text.text = GameUtil.CurrencyManager.elderFragments + "/" + 3;
        } else {
            _text.text = GameUtil.CurrencyManager.normalShards.ToString();
        }
    }
}
