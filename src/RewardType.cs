/// <summary>
/// Reward kinds spaced by ten; an unset value means REWARD_CURRENCY.
/// </summary>
public enum RewardType
{
	REWARD_CURRENCY,
	REWARD_HEAL = 10,
	REWARD_PERK = 20,
	REWARD_CORRUPTED_SHARD = 30,
	REWARD_AMMO = 40
}
