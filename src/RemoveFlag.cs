/*
 * On enable, removes the flag with true first; only if that fails does it retry with false, and it
 * saves when the retry succeeds.
 */
using UnityEngine;

public class RemoveFlag : MonoBehaviour
{
	public GameFlag _flag;

	private void OnEnable()
	{
		if (!SaveManager.GetInstance().currentSaveGame.RemoveFlag(_flag, true) && SaveManager.GetInstance().currentSaveGame.RemoveFlag(_flag, false))
		{
			SaveManager.GetInstance().SaveAllGameFiles(false);
		}
	}
}
