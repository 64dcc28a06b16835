/*
 * Asset listing the weighted reward entries of a bundle. Its BundleType also keys
 * CurrencyManager's drop chance and drop value modifier maps.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ProjectRed/RewardBundle", order = 1)]
public class RewardBundle : ScriptableObject
{
    public enum BundleType
    {
       NONE = 0,
		ELITE = 10,
		MONSTER = 20,
		CHEST = 30,
		CRATES = 40,
		BOSS = 50,
		INCINERATOR = 60,
		ALL = 200
    }

    [System.Serializable]
	public class RewardDefine {
		public RewardType type;
		public float odd;
		public float minAmount;
		public float maxAmount;
		public float countModifier = 1;
		/// <summary>
		/// For perk rewards, CurrencyManager.CreateRewards needs this object to be a PerkBundle.
		/// </summary>
		public ScriptableObject extraRewardData;
	}

	public BundleType bundleType;
	public List<RewardDefine> content;
}
