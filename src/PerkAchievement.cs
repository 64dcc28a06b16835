/*
 * Unlocks an achievement from perk counts. Progress is the smaller of the active-perk count over
 * _nbPerkActive and the available-perk count over _nbPerkAvailable, and a requirement of zero or
 * less counts as met. It subscribes on enable to the events for the requirements it has and pushes
 * progress to the platform stat on each change. It unsubscribes once progress reaches 1, and on
 * platforms with retroactive support it evaluates the current state right at enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PerkAchievement : MonoBehaviour
{
	public string _achievementId;

	public GameStatType _statType;

	public int _nbPerkAvailable;

	public int _nbPerkActive;

	private bool _isListeningToFlagChange;

	private void OnEnable()
	{
		if (this._nbPerkActive > 0)
		{
			SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged += new Action<PerkType, int>(this.PerkActiveChanged);
		}
		if (this._nbPerkAvailable > 0)
		{
			SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged += new Action<PerkType>(this.PerkAvailableChanged);
		}
		// Set even when neither event was subscribed; OnDisable and UpdateAchievement check the
		// same counts before removing handlers.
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
			if (this._nbPerkActive > 0)
			{
				SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged -= new Action<PerkType, int>(this.PerkActiveChanged);
			}
			if (this._nbPerkAvailable > 0)
			{
				SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged -= new Action<PerkType>(this.PerkAvailableChanged);
			}
			this._isListeningToFlagChange = false;
		}
	}

	private float GetProgress()
	{
		float activeRatio = 1f;
		if (this._nbPerkActive > 0)
		{
			int activeCount = 0;
			using (List<PerkType>.Enumerator enumerator = SaveManager.GetInstance().currentSaveGame.perkData.activePerks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PerkType perkType = enumerator.Current;
					// Entries equal to PERK_NONE are not counted, so only set entries add to the
					// total.
					if (perkType != PerkType.PERK_NONE)
					{
						activeCount++;
					}
				}
			}
			activeRatio = (float)activeCount / (float)this._nbPerkActive;
		}
		float availableRatio = 1f;
		if (this._nbPerkAvailable > 0)
		{
			availableRatio = (float)SaveManager.GetInstance().currentSaveGame.perkData.GetNbAvailablePerks() / (float)this._nbPerkAvailable;
		}
		// Taking the minimum means both requirements must be met, e.g. 2 of 3 active and 5 of 5
		// available gives min(0.667, 1) = 0.667.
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
			// This guard keeps handlers from being removed twice; once it is false, OnDisable
			// skips its own removal.
			if (this._isListeningToFlagChange)
			{
				if (this._nbPerkActive > 0)
				{
					SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged -= new Action<PerkType, int>(this.PerkActiveChanged);
				}
				if (this._nbPerkAvailable > 0)
				{
					SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged -= new Action<PerkType>(this.PerkAvailableChanged);
				}
				this._isListeningToFlagChange = false;
			}
		}
	}
}
