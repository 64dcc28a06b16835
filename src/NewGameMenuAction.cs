/*
 * Starts a new game by clearing and restarting the current save, then loading _defaultStartScene.
 */
using UnityEngine;

public class NewGameMenuAction : BaseMenuAction
{
    public string _defaultStartScene = "Region2_2_Prototype";

    public override void Activate()
    {
        SaveManager.GetInstance().currentSaveGame.Clean();
        SaveManager.GetInstance().RestartSaveGame();

        LevelLoader.GetInstance().CleanLoadLevel(_defaultStartScene, string.Empty);
    }
}
