/*
 * On enable, sets up and wipes the current save, restarts the save game, starts a clean load of
 * _firstSceneName, and shows the pause screen's first screen.
 */
using UnityEngine;

public class LoadNewGame : MonoBehaviour
{
	public string _firstSceneName = "RT_Prototype";

	private void OnEnable()
	{
		SaveManager.GetInstance().currentSaveGame.SetupSaveFile();

		SaveManager.GetInstance().currentSaveGame.Clean();
		SaveManager.GetInstance().RestartSaveGame();

		// Load the scene for the player start position.
		LevelLoader.GetInstance().CleanLoadLevel(_firstSceneName);


		PauseScreen.GetInstance()._firstScreen.SetActive(true);
	}
}
