/*
 * Unlocks an achievement when specific perks are present. Progress is the smaller of the fraction
 * of _active perks found in the save's active perks and the fraction of _available perks found
 * among available perks, and an empty list counts as 1. It subscribes only to the events for
 * non-empty lists and updates the platform stat on each perk change. It stops listening once the
 * achievement is granted, and on retroactive platforms it evaluates immediately at enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PerkAchievementList : MonoBehaviour
{
	public string _achievementId;

	public GameStatType _statType;

	public List<PerkType> _active = new List<PerkType>();

	public List<PerkType> _available = new List<PerkType>();

	private bool _isListeningToFlagChange;

	private void OnEnable()
	{
		if (this._active.Count > 0)
		{
			SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged += new Action<PerkType, int>(this.PerkActiveChanged);
		}
		if (this._available.Count > 0)
		{
			SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged += new Action<PerkType>(this.PerkAvailableChanged);
		}
		this._isListeningToFlagChange = true;
		if (GameUtil.currentPlatformSupportRetroactiveAchievement)
		{
			this.UpdateAchievement();
		}
	}

	private void OnDisable()
	{
		if (this._isListeningToFlagChange)
		{
			if (this._active.Count > 0)
			{
				SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged -= new Action<PerkType, int>(this.PerkActiveChanged);
			}
			if (this._available.Count > 0)
			{
				SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged -= new Action<PerkType>(this.PerkAvailableChanged);
			}
			this._isListeningToFlagChange = false;
		}
	}

	private float GetProgress()
	{
		float activeRatio = 1f;
		if (this._active.Count > 0)
		{
			int activeCount = 0;
			using (List<PerkType>.Enumerator enumerator = this._active.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PerkType type = enumerator.Current;
					// A perk listed twice in _active counts twice, in both the numerator and the
					// denominator.
					if (SaveManager.GetInstance().currentSaveGame.perkData.activePerks.Contains(type))
					{
						activeCount++;
					}
				}
			}
			activeRatio = (float)activeCount / (float)this._active.Count;
		}
		float availableRatio = 1f;
		if (this._available.Count > 0)
		{
			int availableCount = 0;
			// The save's available list is fetched once, outside the loop, rather than once per
			// item.
			List<PerkType> availablePerks = SaveManager.GetInstance().currentSaveGame.perkData.availablePerks_unsafe;
			foreach (PerkType item in this._available)
			{
				if (availablePerks.Contains(item))
				{
					availableCount++;
				}
			}
			availableRatio = (float)availableCount / (float)this._available.Count;
		}
		// E.g. if _active holds 2 perks and 1 of them is active while _available is empty,
		// min(0.5, 1) = 0.5, so only the active requirement is still pending.
		return Mathf.Min(activeRatio, availableRatio);
	}

	private void PerkActiveChanged(PerkType type, int index)
	{
		this.UpdateAchievement();
	}

	private void PerkAvailableChanged(PerkType type)
	{
		this.UpdateAchievement();
	}

	private void UpdateAchievement()
	{
		float progress = this.GetProgress();
		if (this._statType != GameStatType.NONE)
		{
			PlatformManager.Instance.UpdatePlatformStat(this._statType, progress);
		}
		if (progress >= 1f)
		{
			PlatformManager.Instance.AddAchievement(this._achievementId);
			// Removal uses the same list counts as OnEnable used for subscribing, so the lists
			// should not change while the component is enabled.
			if (this._isListeningToFlagChange)
			{
				if (this._active.Count > 0)
				{
					SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged -= new Action<PerkType, int>(this.PerkActiveChanged);
				}
				if (this._available.Count > 0)
				{
					SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged -= new Action<PerkType>(this.PerkAvailableChanged);
				}
				this._isListeningToFlagChange = false;
			}
		}
	}
}
