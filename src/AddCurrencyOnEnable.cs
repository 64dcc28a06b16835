using UnityEngine;

/// <summary>
/// Adds its value to the player's currency each time it is enabled (a collected coin's pickup
/// part): shards for REWARD_CURRENCY, elder fragments for REWARD_CORRUPTED_SHARD. Other reward
/// kinds add nothing here; the value still names the coin's pool (see ReturnToCurrencyPool).
/// </summary>
public class AddCurrencyOnEnable : MonoBehaviour
{
	public RewardType _currencyType = RewardType.REWARD_CURRENCY;

	public int _currency = 1;

	public int currency
	{
		get { return _currency; }
	}

	private void OnEnable()
	{
		if (GameUtil.CurrencyManager == null)
		{
			return;
		}

		switch (_currencyType)
		{
			case RewardType.REWARD_CURRENCY:
				GameUtil.CurrencyManager.normalShards += _currency;
				break;
			case RewardType.REWARD_CORRUPTED_SHARD:
				GameUtil.CurrencyManager.elderFragments += _currency;
				break;
		}
	}
}
