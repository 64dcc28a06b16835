/*
 * Compares the save's total gathered shards with _nbRequired and pushes progress to the platform
 * stat whenever it rises by a whole percent. When the ratio reaches 1 it unlocks the achievement
 * and unsubscribes from currency changes. On platforms with retroactive support, a goal already
 * met at enable is granted at once and no listener is added.
 */
using System;
using UnityEngine;

public class CurrencyAchievement : MonoBehaviour
{
	public string _achievementId;

	public GameStatType _statType;

	public int _nbRequired;

	private bool _isListeningToFlagChange;

	private uint _lastPercentage;

	private void OnEnable()
	{
		if (this.GetProgress() < 1f || !GameUtil.currentPlatformSupportRetroactiveAchievement)
		{
			GameUtil.CurrencyManager.NormalCurrencyChanged += new Action<float>(this.CurrencyChanged);
			this._isListeningToFlagChange = true;
		}
		else
		{
			PlatformManager.Instance.AddAchievement(this._achievementId);
		}
	}

	private void OnDisable()
	{
		if (this._isListeningToFlagChange)
		{
			GameUtil.CurrencyManager.NormalCurrencyChanged -= new Action<float>(this.CurrencyChanged);
			this._isListeningToFlagChange = false;
		}
	}

	private void CurrencyChanged(float valueChange)
	{
		float progress = this.GetProgress();
		// Progress is floored to whole percent, e.g. 37 of 200 shards gives 0.185, which becomes
		// 18, so the stat is only pushed when that number goes up.
		uint num = (uint)Math.Floor((double)(progress * 100f));
		if (num > this._lastPercentage)
		{
			this._lastPercentage = num;
			if (this._statType != GameStatType.NONE)
			{
				PlatformManager.Instance.UpdatePlatformStat(this._statType, progress);
			}
			if (progress >= 1f)
			{
				PlatformManager.Instance.AddAchievement(this._achievementId);
				GameUtil.CurrencyManager.NormalCurrencyChanged -= new Action<float>(this.CurrencyChanged);
				this._isListeningToFlagChange = false;
			}
		}
	}

	private float GetProgress()
	{
		return (float)SaveManager.GetInstance().currentSaveGame.totalShardsGathered / (float)this._nbRequired;
	}
}
