/*
 * Supplies the platform layer for builds with no storefront SDK, where most calls do nothing and
 * user queries return fixed values. Initialize tells PlatformManager at once that the game may
 * proceed, and TryConnectUser reports a user change straight back to it. From
 * OnFrameLateInitialize until ShutDown it listens for Rewired controller disconnects, and it
 * pauses play when player 0 is left with no input device.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DRMFreePlatformSpecifics : IPlatformSpecifics
{
    private List<string> _achievementTest = new List<string>();

    public bool Initialize()
    {
        PlatformManager.Instance.ReadyToProceed();
        return true;
    }

    public void OnFrameLateInitialize()
    {
        Rewired.ReInput.ControllerDisconnectedEvent += ControllerDisconnectedEvent;
    }

    private void ControllerDisconnectedEvent(Rewired.ControllerStatusChangedEventArgs obj)
    {
        // Pauses only during gameplay: the game is not already paused, input is enabled, a level
        // loader exists and the level is not the start menu. For example, unplugging the last pad
        // with no keyboard assigned while in a level opens the pause screen.
        if (!PauseScreen.GetInstance().isGamePaused && Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount == 0 && Rewired.ReInput.players.GetPlayer(0).controllers.hasKeyboard == false && GameUtil.Input.enabled && 
        LevelLoader.GetInstance() != null && LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu")
        {
            PauseScreen.GetInstance().PauseGame(true); //also pause if there is no controller anymore
        }
    }

    public void Enable()
    {
    }

    public void ForceSignOutUser()
    {
    }

    public void ShutDown()
    {
        Rewired.ReInput.ControllerDisconnectedEvent -= ControllerDisconnectedEvent;
    }

    public void Update()
    {
    }

    public void UpdateRichPresence(string stringID)
    {
    }

    public void UpdatePlatformStat(GameStatType stat, float optionalData)
    {
    }

    public void AddAchievement(string achievementName)
    {
    }

    public void ClearAllAchievements()
    {
    }

    public void ClearAchievement(string achievementName)
    {
    }

    public string GetGamerTag()
    {
        return "ThoraTheViking";
    }

    public string GetCurrentUserIdString()
    {
        return string.Empty;
    }

    public void GetGamerPicture(Image image)
    {
    }

    public bool HasActiveUser()
    {
        // A user is always reported as present, so the return to the start menu in
        // PlatformManager.CurrentUserChanged is not taken for this backend once it is initialized.
        return true;
    }

    public int GetCurrentUserId()
    {
        return -1;
    }

    public void OpenHelp()
    {
    }

    public string GetBuildId()
    {
        return string.Empty;
    }

    public void TryConnectUser()
    {
        PlatformManager.Instance.CurrentUserChanged();
    }

    public void ShowUserProfile()
    {
    }
}
