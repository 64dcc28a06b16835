/*
 * Picks a chest variant by weighted random choice among _chestDefines and applies its health,
 * colour and reward bundle. The tier comes from a parent SectionGenerator, when there is one, plus
 * a bonus; a fixed tier is used instead when the herald perk is active. Start rolls once. Each
 * later enable rolls again only if the perk state has changed since the last roll, as tracked in
 * _heraldChestState.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardChest : MonoBehaviour {

	public RewardSpawner _rewardSpawner;
	public tk2dBaseSprite _sprite;
	public tk2dBaseSprite _destroyedSprite;
	public Pawn _pawn;
	public int _tierValue;
	public int _bonusTierValue;

	/// <summary>
	/// -1 means never rolled, 0 means last rolled without the perk, and 1 means last rolled with
	/// it.
	/// </summary>
	private int _heraldChestState = -1;

	private bool _isInitialized;

	[System.Serializable]
	public class ChestDefine
	{
		public int startTier; 
		public int endTier; 
		public float minWeight;
		public float maxWeight;
		public RewardBundle rewardBundle;

		public Color color;
		public float health;
		
		/// <summary>
		/// Example: tiers 2 to 6 with max 10 and min 0 give 10 at tier 4 and 5 at tier 2 or 6,
		/// because the distance from the middle is divided by the full span.
		/// </summary>
		public float CalculateDropWeight(int tier)
		{
			if(tier < startTier || tier > endTier)
				return 0;
			
			if(endTier == startTier)
				return maxWeight;
			
			float middleTierValue = (startTier + endTier) * 0.5f;
			float distanceFromMiddle = ( Mathf.Abs(tier - middleTierValue) ) / (endTier - startTier);

			return Mathf.Lerp( maxWeight, minWeight, distanceFromMiddle);		
		}
		
	}

	[Tooltip("Min weigth is used when tier = start or end tier. Max weigth is used when tier is equal to middle of start and end. Weight is 0 when outside start or end")]
	public List<ChestDefine> _chestDefines = new List<ChestDefine>();
	
	void Reset()
    {
        _rewardSpawner = GetComponentInChildren<RewardSpawner>();
		if(!_sprite)
		{
			_sprite = GetComponentInChildren<tk2dBaseSprite>();
		}
		if(!_pawn)
		{
			_pawn = GetComponentInChildren<Pawn>();
		}
    }

	
	void Start()
	{
		SectionGenerator gen = GetComponentInParent<SectionGenerator>();
		if(gen != null)
		{
			_tierValue = gen.rewardLevel;
		}

		UpdateChestLoot();		
		_isInitialized = true;
		
	}

	void OnEnable()
	{
		if(_isInitialized)
		{
			UpdateChestLoot();
		}
	}

	private void UpdateChestLoot()
	{
		if(_heraldChestState == 1 || _heraldChestState == -1)
		{
			if(!SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(PerkType.PERK_HERALD_OF_THE_GONG))
			{
				UpdateTier(_tierValue + _bonusTierValue);
				_heraldChestState = 0;
			}
		}
		if(_heraldChestState == 0 || _heraldChestState == -1)
		{
			if(SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(PerkType.PERK_HERALD_OF_THE_GONG))
			{
				UpdateTier(15500);
				_heraldChestState = 1;
			}
		}
	}

	private void UpdateTier(int tierValue)
	{
		float totalWeight = 0;
		
		ChestDefine selectedChest = null;

		foreach(ChestDefine chestDefine in _chestDefines)
		{
			totalWeight += chestDefine.CalculateDropWeight(tierValue);
		}

		// Random.value lies in [0,1], so choice falls within the summed weights. Defines are tried
		// in list order, each subtracting its weight until one covers what remains. If every
		// weight is 0, the first define is picked.
		float choice = totalWeight * Random.value;
				
		foreach(ChestDefine chestDefine in _chestDefines)
		{
			float weight = chestDefine.CalculateDropWeight(tierValue);

			if(weight >= choice)
			{
				selectedChest = chestDefine;
				break;
			}
			
			choice -= weight;
		}

		if(selectedChest != null)
		{
			if(_pawn)
			{
				_pawn.maxHealth = selectedChest.health;
				_pawn.health = _pawn.maxHealth;
			}

			if(_sprite)
			{
				_sprite.color = selectedChest.color;
			}

			if(_destroyedSprite)
			{
				_destroyedSprite.color = selectedChest.color;
			}

			_rewardSpawner._rewardBundle = selectedChest.rewardBundle;
		}
	}
}
