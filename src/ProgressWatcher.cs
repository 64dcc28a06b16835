/*
 * Computes a completion percentage for one save slot as a weighted average of per-category
 * completion, and recomputes it whenever a flag on that save changes. Each category's fraction is
 * its set flags plus available perks, divided by its total number of flags and perks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Custom Option: 
///
/// This code helps to calculate the percentage of completation of the game
/// 
/// </summary>
public class ProgressWatcher : MonoBehaviour, IFlagListener
{
	[System.Serializable]
	public class FlagCategory
	{
		public string _name;
		public int _weight;
		public List<GameFlag> _flags;
		public List<PerkType> _perks;
	}

	public SaveManager.SaveGameIndex _saveIndex;
	public FlagCategory[] _progressionFlagsCategories;
	private float[] _categoriesProgress;

	[HideInInspector]
	public float _progress;

	private SaveGame _save;

	void OnEnable()
	{
		if(_progressionFlagsCategories.Length>0)
		{
			_categoriesProgress = new float[_progressionFlagsCategories.Length];
		}
		else
		{
			_categoriesProgress = new float[0];
		}
		// The save is cached so the flag and perk checks read the slot chosen by _saveIndex.
		_save = SaveManager.GetInstance().GetSaveGame(_saveIndex);
		_save.AddFlagListener(this);
		UpdateProgression();
	}

	void OnDisable()
	{
		SaveManager.GetInstance().GetSaveGame(_saveIndex).RemoveFlagListener(this);
	}

	public bool IsTemporary()
	{
		return false;
	}

	public void FlagChanged(GameFlag flag, bool hasFlag)
	{
		UpdateProgression();
	}

	void UpdateProgression()
	{
		_progress = 0f;
		if(_categoriesProgress.Length > 0)
		{
			// Cleared because each category's count must start from zero on every recompute.
			System.Array.Clear(_categoriesProgress, 0, _categoriesProgress.Length);
			// for each category, get number of flag set / total number of flags * weight
			// and do the average
			int weightSum = 0;
			for(int i = 0; i<_progressionFlagsCategories.Length;i++)
			{
				FlagCategory category = _progressionFlagsCategories[i];
				foreach(GameFlag flag in category._flags)
				{
					if(_save.HasFlag(flag, false))
					{
						_categoriesProgress[i]++;
					}
				}
				foreach(PerkType perk in category._perks)
				{
					if(_save.perkData.IsPerkAvailable(perk))
					{
						_categoriesProgress[i]++;
					}
				}
				_categoriesProgress[i] = _categoriesProgress[i] / (category._flags.Count + category._perks.Count);
				_progress += _categoriesProgress[i] * category._weight;
				weightSum += category._weight;
			}
			// Example: weight 2 with 3 of 4 items gives 0.75, and weight 1 with 1 of 2 gives 0.5,
			// so progress is (1.5 + 0.5) * 100 / 3, about 66.7.
			_progress = _progress * 100f / weightSum;
		}
	}
}
