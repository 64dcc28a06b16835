/*
 * Fills the TextMeshProUGUI on the same object with one piece of information from a chosen save
 * slot: play time, progress percentage or localized difficulty. The text is refreshed on enable
 * and whenever a flag changes in that save. The component listens to the save only while it is
 * enabled.
 */
using UnityEngine;

public class UpdateTextWithSaveInfos : MonoBehaviour, IFlagListener
{
	public enum InfoType
	{
		GAMEPLAY_TIME = 0,
		PROGRESSION,
		DIFFICULTY
	}

	public SaveManager.SaveGameIndex _saveGame;
	public InfoType _infoType;

	void OnEnable()
	{
		UpdateText();
		SaveManager.GetInstance().GetSaveGame(_saveGame).AddFlagListener(this);
	}

	void OnDisable()
	{
		SaveManager.GetInstance().GetSaveGame(_saveGame).RemoveFlagListener(this);
	}

	public void FlagChanged(GameFlag flag, bool hasFlag)
	{
		UpdateText();
	}

	public bool IsTemporary()
	{
		return false;
	}

	void UpdateText()
	{
		TMPro.TextMeshProUGUI text = GetComponent<TMPro.TextMeshProUGUI>();

		if (text != null)
		{
			string info = GetInfo();
			text.text = info;
		}
	}

	string GetInfo()
	{
		string info = string.Empty;

		if (_infoType == InfoType.GAMEPLAY_TIME)
		{
			if (SaveManager.GetInstance().GetSaveGame(_saveGame).IsEmpty())
			{
				info = "00:00:00";
			}
			else
			{
				float gameplayTime = SaveManager.GetInstance().GetSaveGame(_saveGame).gameplayTime;
				// For example, 3725 seconds gives 01:02:05. Hours excludes whole days, so 90000
				// seconds also shows 01:00:00.
				var t = System.TimeSpan.FromSeconds(gameplayTime);
				info = string.Format("{0:D2}:{1:D2}:{2:D2}",
								t.Hours,
								t.Minutes,
								t.Seconds
							);
			}
		}
		else if (_infoType == InfoType.PROGRESSION)
		{
			// Stays at 0% when no ProgressWatcher is on this object.
			info = "(0%)";
			ProgressWatcher progressWatcher = GetComponent<ProgressWatcher>();
			if (progressWatcher != null)
			{
				// The cast truncates, so 99.9 shows as (99%).
				info = "(" + ((int)progressWatcher._progress).ToString() + "%)";
			}
		}
		else if (_infoType == InfoType.DIFFICULTY)
		{
			// The difficulty enum name is appended to "Menu." to form the localization key.
			info = GameUtil.LocalizeText("Menu.Difficulty") + ": <color=red>" + GameUtil.LocalizeText("Menu." + SaveManager.GetInstance().GetSaveGame(_saveGame).difficulty.ToString()) + "</color>";
		}

		return info;
	}
}
