/*
 * Each time it is enabled, wipes and restarts the current save game, restarts the current level,
 * and resumes from the pause screen.
 */
using UnityEngine;

public class RestartDemoOnEnable : MonoBehaviour
{
	private void OnEnable()
	{
		SaveManager.GetInstance().currentSaveGame.Clean();
		SaveManager.GetInstance().RestartSaveGame();

		LevelLoader.GetInstance().RestartLevel();
		PauseScreen.GetInstance().ResumeGame();
	}
}
