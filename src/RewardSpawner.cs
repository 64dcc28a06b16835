/*
 * Rolls a reward bundle every time the object is enabled and launches the resulting pickups from a
 * point nudged out of colliders. OnEnable rolls each entry against chance and amount modifiers
 * from the currency manager, creates the pickups inactive, and then releases them either at once
 * or in batches on a repeating invoke. SpawnReward activates the front batch with a random upward
 * launch and removes it from the pending list. OnDisable cancels pending batches and destroys
 * pickups that were not yet released.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardSpawner : MonoBehaviour {

	public RewardBundle _rewardBundle;
	public float _explosionFactor = 1.0f;
	public float _explosionInterval = 0.1f;
    /// <summary>
    /// This is the total time over which batches are spread. If it or _explosionInterval is zero,
    /// everything is released in one batch.
    /// </summary>
    public float _explosionTime = 0.0f;
    public bool _spawnOnEachEnable = false;
    public bool _divideRewardByNumberOfPlayers = false;

    /// <summary>
    /// Holds pickups that are created but not yet released. SpawnReward consumes it from the front.
    /// </summary>
    private List<GameObject> _spawnedRewards = new List<GameObject>();
    private int _rewardPerSpawn = 0;

	private void OnEnable() {
        if(GameUtil.CurrencyManager == null)
            return;

        if(_rewardBundle == null) {
            Debug.LogError("Error loot bundle undefined | " + gameObject.name);
            return;
        }

        Vector2 spawnPosition = transform.position;
        // Both the overlap tests and the linecast below only see colliders on layer 16.
        int ignoreMask = GameUtil.GetLayerMaskFromLayer(16);

        // If the origin is blocked, it tries half a unit higher. If that is also blocked, it
        // searches the line from the player, and the player's own position is the final fallback.
        if(Physics2D.OverlapCircle(spawnPosition, 0.2f, ignoreMask) != null) {
            Vector2 checkPosition = spawnPosition + Vector2.up * 0.5f;
            if(Physics2D.OverlapCircle(checkPosition, 0.2f, ignoreMask) == null) {
                spawnPosition = checkPosition;
            }
            else {
                RaycastHit2D[] hits = Physics2D.LinecastAll(GameUtil.PlayerObject.transform.position, spawnPosition, ignoreMask);
                spawnPosition = GameUtil.PlayerObject.transform.position;
                // LinecastAll orders hits outward from the player, so walking backward tries
                // surface points nearest the origin first. Each candidate sits 0.2 off the surface
                // along its normal.
                for(int i = hits.Length - 1; i >= 0; i--) {
                    checkPosition = hits[i].point + hits[i].normal * 0.2f;
                    if(Physics2D.OverlapCircle(checkPosition, 0.15f, ignoreMask) == null) {
                        spawnPosition = checkPosition;
                        break;
                    }
                }
            }
        }

        _spawnedRewards.Clear();

        foreach(RewardBundle.RewardDefine reward in _rewardBundle.content) {
            float chance = reward.odd;
            float amount = Random.Range(reward.minAmount, reward.maxAmount);
            // Currency scales its amount by the global modifier and can be split across players;
            // other types scale their chance instead. Example: amount 10, modifier 1.5 and one
            // extra player gives 15 / 2 = 7.5.
            if(reward.type == RewardType.REWARD_CURRENCY) {
                amount *= GameUtil.CurrencyManager.globalValueModifier;

                if(_divideRewardByNumberOfPlayers) {
                    amount /= (GameUtil.nbAdditionalPlayer + 1);
                }
            }
            else {
                chance *= GameUtil.CurrencyManager.globalValueModifier;
            }

            // Drop modifier cascade
            if(GameUtil.CurrencyManager.dropChanceModifiers.ContainsKey(reward.type)) {
                // Generic
                if(GameUtil.CurrencyManager.dropChanceModifiers[reward.type].ContainsKey(RewardBundle.BundleType.ALL)) {
                    // The ALL modifier and the bundle-specific one stack multiplicatively. For
                    // example, 0.5 and then 2 leave the chance unchanged.
                    chance *= GameUtil.CurrencyManager.dropChanceModifiers[reward.type][RewardBundle.BundleType.ALL];
                }

                // Specific
                if(_rewardBundle.bundleType != RewardBundle.BundleType.ALL && GameUtil.CurrencyManager.dropChanceModifiers[reward.type].ContainsKey(_rewardBundle.bundleType)) {
                    chance *= GameUtil.CurrencyManager.dropChanceModifiers[reward.type][_rewardBundle.bundleType];
                }
            }

            // Random.value lies in 0..1 inclusive, so any chance of 1 or more always passes. Zero
            // is rejected explicitly because Random.value can be exactly 0.
            if(chance == 0.0f || Random.value > chance) {
                continue;
            }

            // Drop modifier cascade
            if(GameUtil.CurrencyManager.dropValueModifiers.ContainsKey(reward.type)) {
                // Generic
                if(GameUtil.CurrencyManager.dropValueModifiers[reward.type].ContainsKey(RewardBundle.BundleType.ALL)) {
                    // Value modifiers only touch the amount and are applied only after the roll
                    // succeeds, using the same ALL-then-specific order.
                    amount *= GameUtil.CurrencyManager.dropValueModifiers[reward.type][RewardBundle.BundleType.ALL];
                }

                // Specific
                if(_rewardBundle.bundleType != RewardBundle.BundleType.ALL && GameUtil.CurrencyManager.dropValueModifiers[reward.type].ContainsKey(_rewardBundle.bundleType)) {
                    amount *= GameUtil.CurrencyManager.dropValueModifiers[reward.type][_rewardBundle.bundleType];
                }
            }
			
			// For monster bundles with the health charm active, a successful currency entry
			// becomes one heal pickup with probability healthCharmOdd, because Random.value > 1 -
			// odd holds with that chance.
			if(GameUtil.CurrencyManager.healthCharmActive && Random.value > (1 - GameUtil.CurrencyManager.healthCharmOdd) && reward.type == RewardType.REWARD_CURRENCY && _rewardBundle.bundleType == RewardBundle.BundleType.MONSTER)
            {
				_spawnedRewards.AddRange(GameUtil.CurrencyManager.CreateRewards(RewardType.REWARD_HEAL, _explosionFactor, 1, null, spawnPosition));
            }
			else
            {
				// The amount is rounded to the nearest integer, so 7.5 becomes 8.
				_spawnedRewards.AddRange(GameUtil.CurrencyManager.CreateRewards(reward.type, _explosionFactor, Mathf.RoundToInt(amount), reward.extraRewardData, spawnPosition));
            }
		}
		
        foreach(GameObject currency in _spawnedRewards)
        {
            // Everything starts hidden so that SpawnReward decides when each pickup appears.
            currency.SetActive(false);
        }

        // Batch size is the count divided by the number of ticks, rounded up. Example: 10 pickups,
        // time 1 and interval 0.25 give 4 ticks of 3.
        _rewardPerSpawn = _explosionInterval > 0.0f && _explosionTime > 0.0f ? Mathf.CeilToInt(_spawnedRewards.Count / (_explosionTime / _explosionInterval)) : _spawnedRewards.Count;
        // When one batch covers everything, including an empty list where 0 equals 0, it spawns
        // immediately. Otherwise it shuffles and spreads the release over ticks.
        if(_rewardPerSpawn != _spawnedRewards.Count) 
        {
            // A Fisher–Yates shuffle makes each batch a random mix of the rolled entries.
            for(int a = 0; a < _spawnedRewards.Count; ++a)
            {
                GameObject tmp = _spawnedRewards[a];
                int r = Random.Range(a, _spawnedRewards.Count);
                _spawnedRewards[a] = _spawnedRewards[r];
                _spawnedRewards[r] = tmp;
            }

            // The first tick runs immediately. Ticks repeat until SpawnReward cancels them when
            // the list empties.
            InvokeRepeating("SpawnReward", 0, _explosionInterval);
        } 
        else 
        {
            SpawnReward();
        }
	}

    private void OnDisable() {
        CancelInvoke();

        foreach(GameObject instance in _spawnedRewards) {
            Destroy(instance);
        }

        _spawnedRewards.Clear();

        // activeSelf is still true when a parent caused the disable. Switching itself off keeps
        // the bundle from rolling again when the parent returns, unless _spawnOnEachEnable is set.
        if(gameObject.activeSelf && !_spawnOnEachEnable) {
            gameObject.SetActive(false);
        }
    }

    private void SpawnReward()
    {
        for(int i = 0; i < _rewardPerSpawn && i < _spawnedRewards.Count; ++i)
        {
            GameObject currency = _spawnedRewards[i];
            LevelLoader.GetInstance().CurrentLevel.AssignToCurrentLevel(currency.transform);
            currency.SetActive(true);

            Rigidbody2D body = currency.GetComponent<Rigidbody2D>();
            if(body != null) {
                // x is in -0.5..0.5 and y in 0.3..1, so the launch is always upward. Speed is 10
                // to 17, and spin is up to ±500 degrees per second.
                Vector2 direction = new Vector2(0.5f - Random.value, 0.3f + 0.7f * Random.value);
                direction.Normalize();
                body.velocity = direction * (10.0f + 7.0f * Random.value);
                body.angularVelocity = (0.5f - Random.value) * 1000.0f;
            }
        }

        // Removes exactly the batch just released. Min covers a final partial batch.
        _spawnedRewards.RemoveRange(0, Mathf.Min(_rewardPerSpawn, _spawnedRewards.Count));

        if(_spawnedRewards.Count == 0) {
            CancelInvoke();
        }
    }
}
