/*
 * Connects the platform layer to Uplay through its native calls. Initialize starts Uplay, then
 * either quits the application on failure or signals PlatformManager to proceed. Update pumps
 * Uplay every frame, and ShutDown removes the controller listener before quitting Uplay. User
 * queries return fixed values, and TryConnectUser reports a user change straight back to
 * PlatformManager. Achievement, stat and presence calls do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Uplay;


public class UplayPlatformSpecifics : IPlatformSpecifics
{
    private const uint UPLAY_APPLICATION_ID = 0;
    private List<string> _achievementTest = new List<string>(); 

    public bool Initialize()
    {
        UPLAY_StartResult result = NativeMethods.UPLAY_Start(UPLAY_APPLICATION_ID, 0);
        // Any result other than success requests Application.Quit and skips ReadyToProceed. The
        // method returns true on both paths.
        if (result != UPLAY_StartResult.UPLAY_RESULT_SUCCESS)
        {
            Application.Quit();
        }
        else
        {
            PlatformManager.Instance.ReadyToProceed();
        }
        return true;
    }

    public void OnFrameLateInitialize()
    {
        Rewired.ReInput.ControllerDisconnectedEvent += ControllerDisconnectedEvent;
    }

    private void ControllerDisconnectedEvent(Rewired.ControllerStatusChangedEventArgs obj)
    {
        // Pauses only mid-level, with the game not paused and input enabled, when player 0 has no
        // joystick and no keyboard left after the disconnect.
        if (!PauseScreen.GetInstance().isGamePaused && GameUtil.Input.enabled
            && Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount == 0 && Rewired.ReInput.players.GetPlayer(0).controllers.hasKeyboard == false
        && LevelLoader.GetInstance() != null && LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu")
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
        // Removes the disconnect handler that OnFrameLateInitialize added before Uplay is shut
        // down.
        Rewired.ReInput.ControllerDisconnectedEvent -= ControllerDisconnectedEvent;
        NativeMethods.UPLAY_Quit();
    }

    public void Update()
    {
        NativeMethods.UPLAY_Update();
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
        return "v. 1.0.0";
    }

    public void TryConnectUser()
    {
        PlatformManager.Instance.CurrentUserChanged();
    }

    public void ShowUserProfile()
    {
    }
}
