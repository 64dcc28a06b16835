/*
 * Unlocks an achievement from save-game flags, by default when every listed flag is set, or when
 * any one is set if _anyFlagIsComplete is on. It registers as a flag listener unless the goal is
 * already met on a platform with retroactive support. In that case it grants the achievement and a
 * full stat immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlagAchievement : MonoBehaviour, IFlagListener
{
	public string _achivementId;

	public GameStatType _statType;

	public List<GameFlag> _requiredComplete = new List<GameFlag>();

	public bool _anyFlagIsComplete;

	private bool _isListeningToFlagChange;

	private void OnEnable()
	{
		// Listens while no listed flag is set, or while not all are set in all-required mode, or
		// when the platform lacks retroactive support.
		if ((!this._anyFlagIsComplete && this.GetProgress() < 1f) || this.GetProgress() <= 0f || !GameUtil.currentPlatformSupportRetroactiveAchievement)
		{
			SaveManager.GetInstance().currentSaveGame.AddFlagListener(this);
			this._isListeningToFlagChange = true;
		}
		else
		{
			PlatformManager.Instance.AddAchievement(this._achivementId);
			if (this._statType != GameStatType.NONE)
			{
				PlatformManager.Instance.UpdatePlatformStat(this._statType, 1f);
			}
		}
	}

	private void OnDisable()
	{
		if (this._isListeningToFlagChange)
		{
			SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this);
			this._isListeningToFlagChange = false;
		}
	}

	public void FlagChanged(GameFlag flag, bool hasFlag)
	{
		if (this._requiredComplete.Contains(flag))
		{
			float progress = this.GetProgress();
			if (!this._anyFlagIsComplete)
			{
				if (this._statType != GameStatType.NONE)
				{
					PlatformManager.Instance.UpdatePlatformStat(this._statType, progress);
				}
				if (progress >= 1f)
				{
					PlatformManager.Instance.AddAchievement(this._achivementId);
				}
			}
			else if (progress > 0f)
			{
				PlatformManager.Instance.AddAchievement(this._achivementId);
			}
		}
	}

	public bool IsTemporary()
	{
		return false;
	}

	private float GetProgress()
	{
		float num = 0f;
		foreach (GameFlag flag in this._requiredComplete)
		{
			if (SaveManager.GetInstance().currentSaveGame.HasFlag(flag, false))
			{
				num += 1f;
			}
		}
		// Fraction of listed flags that are set, e.g. 2 of 4 gives 0.5.
		return num / (float)this._requiredComplete.Count;
	}
}
