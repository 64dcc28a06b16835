/*
 * Backs the platform layer with the Oddish SDK, which initializes asynchronously. Initialize
 * starts the SDK and returns true at once, and InitCallback only records whether it succeeded. The
 * per-frame Update then acts on that record: on failure the application quits, on success the
 * state moves to DONE and PlatformManager is told to proceed, and after that the SDK is pumped
 * every frame. Controller disconnects pause gameplay as in the other backends, and ShutDown
 * disposes the SDK. Most other members are empty or return fixed values.
 */
using UnityEngine;
using UnityEngine.UI;
using Netease.Oddish.Ingame.Sdk;
using Netease.Oddish.Ingame.Internal;

public class OddishPlatformSpecifics : IPlatformSpecifics
{
    public const string ODDISH_APP_ID = "YOUR_ODDISH_APP_ID";
    /// <summary>
    /// PENDING is the field's default value, so Update does nothing until the callback sets FAILED
    /// or SUCCEEDED. DONE marks that the one-time ready signal has already been sent.
    /// </summary>
    private enum InitializationState
    {
        PENDING = 0,
        FAILED,
        SUCCEEDED,
        DONE
    }

    private OddishPlatformSpecifics.InitializationState _initializationState;
    public void AddAchievement(string achivementName)
    {
    }

    public void ClearAchievement(string achievementName)
    {
    }

    public void ClearAllAchievements()
    {
    }

    public void Enable()
    {
    }

    public void ForceSignOutUser()
    {
    }

    public string GetBuildId()
    {
        return string.Empty;
    }

    public int GetCurrentUserId()
    {
        return 0;
    }

    public string GetCurrentUserIdString()
    {
        return string.Empty;
    }

    public void GetGamerPicture(Image image)
    {

    }

    public string GetGamerTag()
    {
        return string.Empty;
    }

    public bool HasActiveUser()
    {
        return true;
    }

    public bool Initialize()
    {
        Debug.Log("Attempting to start Oddish");
        OddishSdk.Init(OddishPlatformSpecifics.ODDISH_APP_ID, InitCallback);
        return true;
    }

    private void InitCallback(int initResult)
    {
        // The outcome is decided by OddishSdk.HasInit, not by initResult. The state is only
        // recorded here and is acted on later in Update.
        if (OddishSdk.HasInit)
        {
            _initializationState = OddishPlatformSpecifics.InitializationState.SUCCEEDED;
        }
        else
        {
            _initializationState = OddishPlatformSpecifics.InitializationState.FAILED;
        }
    }
    private void InitSucceed()
    {
    }

    private void InitFailed()
    {
    }

    public void OnFrameLateInitialize()
    {
        Rewired.ReInput.ControllerDisconnectedEvent += ControllerDisconnectedEvent;
    }

    private void ControllerDisconnectedEvent(Rewired.ControllerStatusChangedEventArgs obj)
    {
        // Pauses only while a level other than the start menu is being played, the game is not
        // already paused and input is enabled. Player 0 must also be left with neither a joystick
        // nor a keyboard.
        if (!PauseScreen.GetInstance().isGamePaused && GameUtil.Input.enabled 
            &&  Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount == 0 && Rewired.ReInput.players.GetPlayer(0).controllers.hasKeyboard == false
        && LevelLoader.GetInstance() != null && LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu")
        {
            PauseScreen.GetInstance().PauseGame(true); //also pause if there is no controller anymore
        }
    }

    public void OpenHelp()
    {
    }

    public void ShowUserProfile()
    {
    }

    public void ShutDown()
    {
        Netease.Oddish.Ingame.Sdk.OddishSdk.Dispose();
    }

    public void TryConnectUser()
    {
    }

    public void UpdatePlatformStat(GameStatType stat, float optionalData)
    {
    }

    public void UpdateRichPresence(string stringID)
    {
    }

    void IPlatformSpecifics.Update()
    {
        if (_initializationState == InitializationState.FAILED)
        {
            Application.Quit();
            return;
        }
        else if (_initializationState == InitializationState.SUCCEEDED)
        {
            _initializationState = OddishPlatformSpecifics.InitializationState.DONE;
            PlatformManager.Instance.ReadyToProceed();
        }
        else if (_initializationState == InitializationState.DONE)
        {
            Netease.Oddish.Ingame.Sdk.OddishSdk.Update();
        }
    }
}
