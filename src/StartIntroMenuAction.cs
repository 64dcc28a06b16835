/*
 * Sets the TEMP_NEW_GAME_INTRO flag on the current save game.
 */
using UnityEngine;

public class StartIntroMenuAction : BaseMenuAction 
{
    public override void Activate()
    {
        SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.TEMP_NEW_GAME_INTRO, true);
    }
}
