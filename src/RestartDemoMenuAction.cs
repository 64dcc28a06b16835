/*
 * Clears the current save, restarts the save game, reloads the level without the flag, and
 * unpauses.
 */
using UnityEngine;

public class RestartDemoMenuAction : BaseMenuAction 
{
    public override void Activate()
    {
        SaveManager.GetInstance().currentSaveGame.Clean();
        SaveManager.GetInstance().RestartSaveGame();
        LevelLoader.GetInstance().RestartLevel(false);
        PauseScreen.GetInstance().ResumeGame();
    }
}
