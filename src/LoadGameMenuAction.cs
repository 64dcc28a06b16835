/*
 * Loads the chosen save slot, then either sends the player to difficulty selection or starts play
 * in _gameStartScene, depending on the save's INTRO_DONE flag.
 */
using UnityEngine;
using System;

public class LoadGameMenuAction : BaseMenuAction
{
    public SaveManager.SaveGameIndex _saveIndex;
    public bool _skipIntro;
    public GameObject _chooseDifficultyCanvas;
	public String _newGameStartScene = "RT_Prototype";
    public String _gameStartScene = "R0_Prototype";

    public override void Activate()
    {
        SaveManager.GetInstance().LoadGameFile(_saveIndex);

        // True when the loaded save does not have INTRO_DONE set; that case cleans the save and
        // opens the difficulty canvas instead of loading a scene.
        bool isIntroDone = !SaveManager.GetInstance().currentSaveGame.HasFlag(GameFlag.INTRO_DONE, false);
        if (isIntroDone)
        {
			SaveManager.GetInstance().currentSaveGame.SetupSaveFile();
            SaveManager.GetInstance().currentSaveGame.Clean();
            SaveManager.GetInstance().RestartSaveGame();
            _chooseDifficultyCanvas.SetActive(true);
        }
        else
        {
			SaveManager.GetInstance().currentSaveGame.SetupSaveFile();
			SaveManager.GetInstance().RestartSaveGame();
            LevelLoader.GetInstance().CleanLoadLevel(_gameStartScene, string.Empty);
			// After the scene load starts, the main menu is hidden and the pause screen's first
			// screen is shown.
			PauseScreen.GetInstance()._mainMenu.SetActive(false);
			PauseScreen.GetInstance()._firstScreen.SetActive(true);
        }
    }
}
