/*
 * Restarts the current level, then writes all save files.
 */
using UnityEngine;

public class RestartLevelMenuAction : BaseMenuAction
{
    public override void Activate()
    {
        LevelLoader.GetInstance().RestartLevel(false);
        SaveManager.GetInstance().SaveAllGameFiles(false);
    }
}
