/*
 * Sets the platform rich-presence id to the menu value on enable, and updates it on every
 * LevelLoader level change while the component is enabled.
 */
using UnityEngine;

public class RichPresenceManager : MonoBehaviour
{
    private const string ID_MENU = "InMenus";
    private const string ID_GAME = "InGame";
    private const string ID_GAME_INSANE_MODE = "InGameInsane";

    private void OnEnable()
    {
        PlatformManager.Instance.UpdateRichPresence(ID_MENU);
        LevelLoader.GetInstance().LevelChanged += LevelChanged;
    }

    private void OnDisable()
    {
        LevelLoader.GetInstance().LevelChanged -= LevelChanged;
    }

    void LevelChanged()
    {
        if (LevelLoader.GetInstance().CurrentLevel.levelName == "StartMenu")
        {
            PlatformManager.Instance.UpdateRichPresence(ID_MENU);
        }
        else
        {
            // Outside the start menu the id depends on the current save's difficulty: INSANE
            // selects the insane-mode id, and any other difficulty selects the plain in-game id.
            if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.INSANE)
            {
                PlatformManager.Instance.UpdateRichPresence(ID_GAME_INSANE_MODE);
            }
            else
            {
                PlatformManager.Instance.UpdateRichPresence(ID_GAME);
            }
        }
    }
}
