/*
 * On Start, wipes and restarts the current save game, restarts the current level, and resumes the
 * game from the pause screen.
 */
using UnityEngine;

public class RestartDemo : MonoBehaviour
{
	private void Start()
	{
		SaveManager.GetInstance().currentSaveGame.Clean();
		SaveManager.GetInstance().RestartSaveGame();

		LevelLoader.GetInstance().RestartLevel();
		PauseScreen.GetInstance().ResumeGame();
	}
}
