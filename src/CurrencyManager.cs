/*
 * Pools and spawns currency pickups and perk drops, and wraps the shard counts held in the current
 * save game with change events. Awake groups the serialized spawn defines by reward type, sorts
 * each group from highest to lowest value, and prefills one cache of inactive instances per type
 * and value pair. CreateRewards first checks an optional required flag, then either picks one perk
 * by weighted odds or splits a total value into pickups greedily, reusing cached objects before
 * instantiating new ones. ReturnReward puts objects back into those caches. RefreshCurrencyCache
 * removes destroyed entries, tops the caches up and clears the list of dropped perks that keeps
 * CreatePerk from repeating a perk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CurrencyManager : MonoBehaviour {
	/// <summary>
	/// One denomination of a reward type: value is what a single pickup is worth, initialCacheSize
	/// is how many inactive copies are kept ready, and one of spawnTemplates is chosen at random
	/// for each copy.
	/// </summary>
	[System.Serializable]
	public class CurrencySpawnDefine {
		public RewardType type;
		public int value;
		public int initialCacheSize;
		public GameObject[] spawnTemplates; 
	}
	
	/// <summary>
	/// A reward type listed here yields nothing from CreateRewards until the current save game has
	/// the paired flag.
	/// </summary>
	[System.Serializable]
	public class RewardTypeRequiredFlag {
		public RewardType type;
		public GameFlag flag;
	}

	public List<CurrencySpawnDefine> _currencySpawnDefines = new List<CurrencySpawnDefine>();
	public List<RewardTypeRequiredFlag> _rewardTypeRequiredFlag = new List<RewardTypeRequiredFlag>();
	public List<PerkType> _gunPerks = new List<PerkType>();
	public List<PerkType> _dlcPerks = new List<PerkType>();
	
	/// <summary>
	/// Caps how many pickups of one denomination CreateStandardRewards may break into smaller ones;
	/// the cap is scaled by countModifier, and halved in performance mode.
	/// </summary>
	public int _maxConvertToSmallerCurrency = 5;
	
	/// <summary>
	/// Invoked with the signed change in the currency; the elder event reports its change in
	/// fragments, not shards.
	/// </summary>
	public ActionDelegate<System.Action<float>> NormalCurrencyChanged = new ActionDelegate<System.Action<float>>();
	public ActionDelegate<System.Action<float>> ElderCurrencyChanged = new ActionDelegate<System.Action<float>>();

	/// <summary>
	/// Built in Awake; each list is sorted by value from high to low, which the greedy split in
	/// CreateStandardRewards depends on.
	/// </summary>
	private Dictionary<RewardType, List<CurrencySpawnDefine>> _definesByType = new Dictionary<RewardType, List<CurrencySpawnDefine>>();
	
	// Variables for calculating drops
	private Dictionary<RewardType, Dictionary<RewardBundle.BundleType, float>> _dropChanceModifiers = new Dictionary<RewardType, Dictionary<RewardBundle.BundleType, float>>();
	private Dictionary<RewardType, Dictionary<RewardBundle.BundleType, float>> _dropValueModifiers = new Dictionary<RewardType, Dictionary<RewardBundle.BundleType, float>>();
	
	/// <summary>
	/// Perks created since the last ClearDropppedPerks; CreatePerk skips any perk in this list.
	/// </summary>
	private List<PerkType> _droppedPerks = new List<PerkType>();
    private bool _healthCharmActive;
    private float _healthCharmOdd = 1f;
	private float _globalValueModifier = 1f;
	
	private Dictionary<int, List<GameObject>> _currencyCache = new Dictionary<int, List<GameObject>>();

    void Awake() {
		// Sets the global reference first, so code reaching the manager through GameUtil finds it
		// even while the caches are still being filled.
		GameUtil.CurrencyManager = this;
		
		foreach(CurrencySpawnDefine def in _currencySpawnDefines) {
			if(_definesByType.ContainsKey(def.type) == false) {
				_definesByType.Add(def.type, new List<CurrencySpawnDefine>());
			}
			_definesByType[def.type].Add(def);
		}
		foreach(var spawnDefList in _definesByType.Values) {
			spawnDefList.Sort((a, b) => b.value.CompareTo(a.value)); // We use greedy algorithm for matching total value to drop counts. Sort Currency value high to low before proceed
			foreach(CurrencySpawnDefine def in spawnDefList) {
				int key = GetCurrencyHashKey(def.type, def.value);
				// Each type and value pair must be unique, because Dictionary.Add throws on a
				// repeated key.
				_currencyCache.Add(key, new List<GameObject>());
				for(int i = 0; i < def.initialCacheSize; i++) {
					// ReturnReward deactivates the new copy and parents it here, so prefilled
					// copies start hidden; the cache entry added above has to exist before this
					// call.
					ReturnReward(
						GameObject.Instantiate(def.spawnTemplates[UnityEngine.Random.Range(0, def.spawnTemplates.Length)]),
						def.value,
						def.type);
				}
			}
		}
	}
	
	/// <summary>
	/// Example: a type whose underlying value is 2 with a value of 50 gives the key 2000050.
	/// </summary>
	private int GetCurrencyHashKey(RewardType type, int value) {
		// A hack to get unique key from type & value
		// Just assume all values will be less than 1 million
		return (int)type * 1000000 + value;
	}
	
	public void RefreshCurrencyCache() {
		foreach(var spawnDefList in _definesByType.Values) {
			foreach(CurrencySpawnDefine def in spawnDefList) {
				int key = GetCurrencyHashKey(def.type, def.value);
				_currencyCache[key].RemoveAll(p => p == null); // Remove destroyed currency
				// Starts at the surviving count, so only the missing copies up to initialCacheSize
				// are created; a cache already at or above that size gets none.
				for(int i = _currencyCache[key].Count; i < def.initialCacheSize; i++) {
					ReturnReward(
						GameObject.Instantiate(def.spawnTemplates[UnityEngine.Random.Range(0, def.spawnTemplates.Length)]),
						def.value,
						def.type);
				}
			}
		}
		ClearDropppedPerks();
	}
	
	/// <summary>
	/// The type and value must match a spawn define, otherwise the cache lookup throws
	/// KeyNotFoundException.
	/// </summary>
	public void ReturnReward(GameObject go, int value, RewardType rewardType) {
		go.transform.parent = transform;
		go.SetActive(false);
		int key = GetCurrencyHashKey(rewardType, value);
		_currencyCache[key].Add(go);
	}
	
	public List<GameObject> CreateRewards(RewardType type, float countModifier, int value, ScriptableObject extraRewardData, Vector2 spawnPosition) {
		// Find returns the first matching entry, or null if the type needs no flag.
		RewardTypeRequiredFlag flagRequired = _rewardTypeRequiredFlag.Find(p => p.type == type);
		if(flagRequired != null && !SaveManager.GetInstance().currentSaveGame.HasFlag(flagRequired.flag)) {
			return new List<GameObject>();
		}
		
		// A perk reward yields at most one object; a missing or non-PerkBundle extraRewardData
		// only logs an error and gives an empty list.
		if(type == RewardType.REWARD_PERK) {
			List<GameObject> list = new List<GameObject>();
			var perkBundle = extraRewardData as PerkBundle;
			if(perkBundle != null) {
				GameObject perkGO = CreatePerk(perkBundle, spawnPosition);
				if(perkGO != null) {
					list.Add(perkGO);
				}
			} else {
				Debug.LogError("Error, attempting to create a perk drop without a perk bundle");
			}
			return list;
		}
		return CreateStandardRewards(type, countModifier, value, spawnPosition);
	}
	
	/// <summary>
	/// Walks the denominations from largest to smallest. Each one takes as many pickups as fit in
	/// the remaining value, minus a random deficit that leaves value for smaller coins. Example
	/// with countModifier 1, particles on, value 37 and defines 10, 5, 1: for 10 the count is 3,
	/// the random factor times 3 lies in 2.25 to 2.7 and floors to 2, so the deficit is 1 and the
	/// count becomes 2, leaving 17. For 5 the count is again reduced from 3 to 2, leaving 7, and
	/// value 1 takes all 7, giving 11 pickups.
	/// </summary>
	private List<GameObject> CreateStandardRewards(RewardType type, float countModifier, int value, Vector2 spawnPosition) {
		List<GameObject> list = new List<GameObject>();
		foreach(CurrencySpawnDefine def in _definesByType[type]) {
			int count = Mathf.FloorToInt(value / def.value);
			// Pickups worth 1 are never reduced, and a countModifier of zero or less skips the
			// reduction, which also avoids dividing by it.
			if(def.value > 1 && count > 0 && countModifier > 0) {
				int deficit = Mathf.Max(0, count - Mathf.FloorToInt(UnityEngine.Random.Range(0.75f / countModifier, 0.9f / countModifier) * count));
				// Attempt to reduce particles if on performance mode
				if(GameUtil.IsConsole(ConsoleType.CONSOLE_ANY) || !SaveManager.GetInstance().saveOptions.enableParticleEffects) {
					// With countModifier 1 or less the cap is 0, so performance mode converts
					// nothing. With countModifier 2 the cap is (int)(2 * 2) = 4.
					int maxInteger = countModifier > 1 ? (int)(_maxConvertToSmallerCurrency * 0.5f) : 0;
					deficit = Mathf.Min(deficit, (int)(maxInteger * countModifier));
				} else {
					deficit = Mathf.Min(deficit, (int)(_maxConvertToSmallerCurrency * countModifier));
				}
				count -= deficit;
			}

			// Any value left below the smallest denomination after the last define is not spawned.
			value -= def.value * count;
			int key = GetCurrencyHashKey(type, def.value);
			for(int i = 0; i < count; i++) {
				// Pooled objects are taken from the end of the cache and keep the inactive state
				// and parent that ReturnReward gave them; only their position and rotation are
				// reset.
				if(_currencyCache[key].Count > 0) {
					int lastIndex = _currencyCache[key].Count - 1;
					GameObject go = _currencyCache[key][lastIndex];
					_currencyCache[key].RemoveAt(lastIndex);
					// A destroyed entry is still used up by this iteration, so the result holds
					// one pickup fewer than count.
					if(go != null) {
						go.transform.position = spawnPosition;
						go.transform.rotation = Quaternion.identity;
						list.Add(go);
					} // else, its destroyed by the player - player pickup collider may blow up
				} else {
					list.Add(GameObject.Instantiate(
						def.spawnTemplates[UnityEngine.Random.Range(0, def.spawnTemplates.Length)],
						spawnPosition,
						Quaternion.identity));
				}
			}
		}
		return list;
	}
	
	public void ClearDropppedPerks() {
		_droppedPerks.Clear();
	}

	
	/// <summary>
	/// Perk types whose underlying value lies in 3000 to 3999 can be shifted up by 1000, but only
	/// while PERK_HERALD_OF_THE_GONG is active.
	/// </summary>
	private bool CanUpgradeToT4(PerkType type) {
		return (int)type >= 3000 && (int)type < 4000
			&& SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(PerkType.PERK_HERALD_OF_THE_GONG);
	}
	
	/// <summary>
	/// Uses the first REWARD_PERK define's templates. A perk can be chosen only if the player does
	/// not already have it, its tier can drop, it has not been dropped since the last clear, and
	/// its gun or DLC flag is present where it needs one. Returns null when no candidate is left.
	/// </summary>
	public GameObject CreatePerk(PerkBundle perkBundle, Vector2 spawnPosition) {
		var defList = _definesByType[RewardType.REWARD_PERK];
		GameObject[] goList = defList[0].spawnTemplates; // there should be only 1 perk def

		PerkType createdPerk = PerkType.PERK_NONE;
		List<PerkType> currentAvailableTypes = SaveManager.GetInstance().currentSaveGame.perkData.GetAvailableTypes(); // Cache this variable for performance
		List<PerkBundle.PerkBundleContent> oddContent = new List<PerkBundle.PerkBundleContent>();
		float totalOdd = 0;
		foreach(var content in perkBundle.content) {
			PerkType type = content.type;
			// An owned perk that can be shifted is tested as its type plus 1000 instead.
			if(CanUpgradeToT4(type) && currentAvailableTypes.Contains(type)) {
				type += 1000;
			}
			if(currentAvailableTypes.Contains(type) == false
				&& SaveManager.GetInstance().currentSaveGame.perkData.CanPerkTierDrop(type)
				&& _droppedPerks.Contains(type) == false) {
				if(!SaveManager.GetInstance().currentSaveGame.HasFlag(GameFlag.ABILITY_GUN) && _gunPerks.Contains(type)){
					continue;
				}
				if(!SaveManager.GetInstance().currentSaveGame.HasFlag(GameFlag.DLC_ENABLED) && _dlcPerks.Contains(type)){
					continue;
				}
				
				oddContent.Add(content);
				totalOdd += content.odd;
			}
		}
		// Roulette pick over the candidates' odds. Example: odds 2, 1 and 1 give a total of 4; a
		// random value of 0.6 gives 2.4, the first entry fails and leaves 0.4, and the second
		// entry is picked. With no candidates the total is 0 and nothing is picked.
		float currentRange = totalOdd * UnityEngine.Random.value;
		foreach(var content in oddContent) {
			if(content.odd >= currentRange) {
				createdPerk = content.type;
				// oddContent holds the unshifted entries, so the same shift has to be applied
				// again to the chosen type.
				if(currentAvailableTypes.Contains(createdPerk) && CanUpgradeToT4(createdPerk)) {
					createdPerk += 1000;
				}
				break;
			} else {
				currentRange -= content.odd;
			}
		}

		if(createdPerk != PerkType.PERK_NONE) {
			GameObject perkDrop = GameObject.Instantiate( // Do not pool perk drop
					goList[UnityEngine.Random.Range(0, goList.Length)],
					spawnPosition,
					Quaternion.identity);
			// The perk template must carry a PerkDrop component.
			PerkDrop perkDropScript = perkDrop.GetComponent<PerkDrop>();
			perkDropScript.perkType = createdPerk;
			
			// Recording the perk here keeps it out of later picks until ClearDropppedPerks runs.
			_droppedPerks.Add(createdPerk);
			return perkDrop;
		}
		return null;
	}
	
	public int normalShards {
		get { return SaveManager.GetInstance().currentSaveGame.shards; }
		// Writing to the save game comes before the event, so listeners read the new total; the
		// event gets the signed difference.
		set {
			int original = SaveManager.GetInstance().currentSaveGame.shards;
			SaveManager.GetInstance().currentSaveGame.shards = value;
			int difference = value - original;
			NormalCurrencyChanged.Invoke(difference);
		}
	}

	/// <summary>
	/// Three fragments make one shard. The getter uses integer division, and the setter keeps the
	/// leftover fragments: with 8 fragments (2 shards, remainder 2), setting 5 stores 17 and
	/// reports +9.
	/// </summary>
	public int elderShards {
		get { return SaveManager.GetInstance().currentSaveGame.elderFragments / 3; }
		set {
			int originalFragments = SaveManager.GetInstance().currentSaveGame.elderFragments;
			int originalFragmentsRemainder = originalFragments % 3;
			SaveManager.GetInstance().currentSaveGame.elderFragments = value * 3 + originalFragmentsRemainder;
			ElderCurrencyChanged.Invoke(SaveManager.GetInstance().currentSaveGame.elderFragments - originalFragments);
		}
	}

	public int elderFragments {
		get { return SaveManager.GetInstance().currentSaveGame.elderFragments; }
		set {
			float original = SaveManager.GetInstance().currentSaveGame.elderFragments;
			SaveManager.GetInstance().currentSaveGame.elderFragments = value;
			ElderCurrencyChanged.Invoke(value - original);
		}
	}
	
	/// <summary>
	/// Inserts or overwrites the chance modifier for this reward and bundle pair, creating the
	/// inner map on first use; SetValueModifier below does the same for value modifiers.
	/// </summary>
	public void SetOddModifier(RewardType rewardKey, RewardBundle.BundleType bundleKey, float modifer) {
		if(dropChanceModifiers.ContainsKey(rewardKey)) {
			if(dropChanceModifiers[rewardKey].ContainsKey(bundleKey)) {
				dropChanceModifiers[rewardKey][bundleKey] = modifer;
			} else {
				dropChanceModifiers[rewardKey].Add(bundleKey, modifer);
			}
		} else {
			Dictionary<RewardBundle.BundleType, float> modifierMap = new Dictionary<RewardBundle.BundleType, float>();
			modifierMap.Add(bundleKey, modifer);
			dropChanceModifiers.Add(rewardKey, modifierMap);
		}
	}
	
	public void SetValueModifier(RewardType rewardKey, RewardBundle.BundleType bundleKey, float modifer) {
		if(dropValueModifiers.ContainsKey(rewardKey)) {
			if(dropValueModifiers[rewardKey].ContainsKey(bundleKey)) {
				dropValueModifiers[rewardKey][bundleKey] = modifer;
			} else {
				dropValueModifiers[rewardKey].Add(bundleKey, modifer);
			}
		} else {
			Dictionary<RewardBundle.BundleType, float> modifierMap = new Dictionary<RewardBundle.BundleType, float>();
			modifierMap.Add(bundleKey, modifer);
			dropValueModifiers.Add(rewardKey, modifierMap);
		}
	}
	
	public Dictionary<RewardType, Dictionary<RewardBundle.BundleType, float>> dropValueModifiers {
		get { return _dropValueModifiers; }
	}
	
	public Dictionary<RewardType, Dictionary<RewardBundle.BundleType, float>> dropChanceModifiers {
		get { return _dropChanceModifiers; }
	}
	
    public bool healthCharmActive {
        get { return _healthCharmActive; }
        set { _healthCharmActive = value; }
    }
    
    public float healthCharmOdd {
        get { return _healthCharmOdd; }
        set { _healthCharmOdd = value; }
    }
	
	public float globalValueModifier {
        get { return _globalValueModifier; }
        set { _globalValueModifier = value; }
    }
}
