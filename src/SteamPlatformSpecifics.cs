using System.Text;
using Steamworks;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Steam backend; unlike the others it talks to the store for achievements and the build label.
/// </summary>
public class SteamPlatformSpecifics : IPlatformSpecifics
{
    private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

    private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }


    /// <summary>
    /// Packsize and DllCheck only log; start-up continues even if they fail.
    /// </summary>
    public bool Initialize()
    {
        if (!Packsize.Test())
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.");
        }

        if (!DllCheck.Test())
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.");
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
            if (SteamAPI.RestartAppIfNecessary(new AppId_t(0)))
            {
                Application.Quit();
                return false;
            }
        }
        catch (System.DllNotFoundException e)
        {
            // We catch this exception here, as it will be the first occurence of it.
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e);

            Application.Quit();
            return false;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // Valve's documentation for this is located here:
        // https://partner.steamgames.com/documentation/bootstrap_error
        if (!SteamAPI.Init())
        {
            // ReadyToProceed still runs on a failed init so the start screen is not left hidden;
            // returning false leaves PlatformManager uninitialized and all store calls become
            // no-ops.
            PlatformManager.Instance.ReadyToProceed();
            return false;
        }

        // Achievement reads in OnFrameLateInitialize depend on these stats having arrived, which
        // is one reason that step is deferred a few frames.
        Steamworks.SteamUserStats.RequestCurrentStats();

        PlatformManager.Instance.ReadyToProceed();
        return true;
    }

    public void OnFrameLateInitialize()
    {
        Rewired.ReInput.ControllerDisconnectedEvent += ControllerDisconnectedEvent;

        //reset this achievement in case it was completed without clearing other moon achievements
        bool locked = false;
        // The out value is read as "locked": false, with a successful read, triggers clearing of
        // the two dependent achievements.
        bool getsucceded = Steamworks.SteamUserStats.GetAchievement("valhalla_complete", out locked);
        if (getsucceded && locked == false)
        {
            bool clear = false;

            Steamworks.SteamUserStats.GetAchievement("valhalla_no_damage", out clear);
            if (clear)
            {
                Steamworks.SteamUserStats.ClearAchievement("valhalla_no_damage");
            }

            // Reset so a failed read of the second achievement does not reuse the first result.
            clear = false;
            Steamworks.SteamUserStats.GetAchievement("valhalla_no_power", out clear);
            if (clear)
            {
                Steamworks.SteamUserStats.ClearAchievement("valhalla_no_power");
            }
        }

    }

    private void ControllerDisconnectedEvent(Rewired.ControllerStatusChangedEventArgs obj)
    {
        if (!PauseScreen.GetInstance().isGamePaused && GameUtil.Input.enabled
            && Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount == 0 && Rewired.ReInput.players.GetPlayer(0).controllers.hasKeyboard == false
        && LevelLoader.GetInstance() != null && LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu")
        {
            PauseScreen.GetInstance().PauseGame(true); //also pause if there is no controller anymore
        }
    }

    public void Enable()
    {
        // The hook is kept in a field so the delegate is not collected while native code holds it,
        // and is only registered once however often Enable runs.
        if (m_SteamAPIWarningMessageHook == null)
        {
            // Set up our callback to recieve warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to recieve warnings.
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }

    }


    public void ShutDown()
    {
        // Always shut down Steam when the game ends.
        Steamworks.SteamAPI.Shutdown();
    }

    public void Update()
    {
        // Runs all the Steamworks API callbacks on the main thread.
        // This is equivalent to [code-inline]SteamAPI_RunCallbacks[/code-inline] in Steamworks C++.
        //https://partner.steamgames.com/doc/features/leaderboards/guide#alternating_asynchronous_functions
        //should be called at least twice per sec
        SteamAPI.RunCallbacks();
    }

    public void AddAchievement(string achivementName)
    {
        Steamworks.SteamUserStats.SetAchievement(achivementName);
        // StoreStats pushes the change to Steam right away; ClearAchievement below does not call
        // it.
        Steamworks.SteamUserStats.StoreStats();
    }

    public void ClearAllAchievements()
    {
        // The true argument also clears achievements, not just stats.
        Steamworks.SteamUserStats.ResetAllStats(true);
    }

    public void ClearAchievement(string achievementName)
    {
        Steamworks.SteamUserStats.ClearAchievement(achievementName);
    }

    public void UpdateRichPresence(string stringID)
    {
        return;
    }

    public void UpdatePlatformStat(GameStatType stat, float optionalData)
    {
    }

    public void ForceSignOutUser()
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
        // Produces a label such as "v.1234" from the numeric build id Steam reports.
        return "v." + Steamworks.SteamApps.GetAppBuildId();
    }

    public void TryConnectUser()
    {
        //Steam was loaded so we can assume there is an user
        PlatformManager.Instance.CurrentUserChanged();
    }

    public void ShowUserProfile()
    {
    }
}
