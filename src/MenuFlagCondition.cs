/*
 * On enable, enables the menu button only when every complete flag is set in the current save and
 * no incomplete flag is set; empty lists leave it enabled.
 */
using UnityEngine;

public class MenuFlagCondition : MonoBehaviour
{
	public MenuButton _button;

	public GameFlag[] _completeFlags;

	public GameFlag[] _incompleteFlags;

	private void OnEnable()
	{
		bool enabled = true;
		GameFlag[] completeFlags = _completeFlags;
		foreach (GameFlag gameFlag in completeFlags)
		{
			if (!SaveManager.GetInstance().currentSaveGame.HasFlag(gameFlag, false))
			{
				enabled = false;
			}
		}
		completeFlags = _incompleteFlags;
		foreach (GameFlag gameFlag2 in completeFlags)
		{
			if (SaveManager.GetInstance().currentSaveGame.HasFlag(gameFlag2, false))
			{
				enabled = false;
			}
		}
		if (enabled)
		{
			_button.SetEnabled(true);
		}
		else
		{
			_button.SetEnabled(false);
		}
	}
}
