/*
 * Runs as a single persistent component that picks a storefront backend and routes the game's
 * platform calls to it. Awake reads Platform.info from StreamingAssets to choose the backend,
 * using Steam when the file is absent or names nothing known, and then calls Initialize. The
 * result of Initialize gates most forwarding methods through Initialized. Update waits a few
 * frames before calling OnFrameLateInitialize and then ticks the backend every frame. Backends
 * call back into ReadyToProceed and CurrentUserChanged, and other components subscribe to
 * UserStateChanged and UserProfileChanged.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
class PlatformManager : MonoBehaviour
{
    #region VARS
    private static PlatformManager s_instance;
    /// <summary>
    /// This flag is static, so it survives the instance being destroyed. It is set only after a
    /// successful Initialize, and any later Awake that gets past the duplicate check while it is
    /// set throws.
    /// </summary>
    private static bool s_EverInialized = false;
    private bool m_bInitialized = false;
    private IPlatformSpecifics m_platformSpecifics;

    [Tooltip("Number of MB to pre-allocate on heap")]
    public int _preAllocateMB;

    /// <summary>
    /// ReadyToProceed activates this object once the backend signals that the game may continue;
    /// nothing happens if it is null.
    /// </summary>
    public GameObject _enableWhenReady;

    public const string PLATFORM_STEAM = "STEAM";
    public const string PLATFORM_DRM_FREE = "DRM_FREE";
    public const string PLATFORM_UBISOFT = "UPLAY";
    public const string PLATFORM_ODDISH = "ODDISH";
    private string _pcPlatform = PLATFORM_STEAM;

    /// <summary>
    /// Counts the first Update calls after initialization; Update uses it to schedule
    /// OnFrameLateInitialize.
    /// </summary>
    private int _lateInitialize;

    private bool _listenLevelChange;
    #endregion

    #region Properties

    public static PlatformManager Instance
    {
        get
        {
            // Creates a new GameObject with this component when no instance exists. Awake runs
            // inside AddComponent, so s_instance is already set when the call returns.
            return s_instance ?? new GameObject("PlatformManager").AddComponent<PlatformManager>();
        }
    }

    public string pcPlatform
    {
        get {
            return _pcPlatform;
        }
    }

    public static bool Initialized
    {
        get
        {
            return Instance.m_bInitialized;
        }
    }
    #endregion

    #region Callbacks

    public ActionDelegate<System.Action> UserStateChanged = new ActionDelegate<System.Action>();
    public ActionDelegate<System.Action> UserProfileChanged = new ActionDelegate<System.Action>();

    #endregion

    #region MonoBehavior

    void Awake()
    {
        // Only one instance at a time!
        if (s_instance != null)
        {
            // A second manager destroys its own GameObject immediately, so the first one stays the
            // only instance.
            DestroyImmediate(this.gameObject);
            return;
        }

        s_instance = this;

        if (s_EverInialized)
        {
            // This is almost always an error.
            throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
        }

        // We want our Instance to persist across scenes.
        DontDestroyOnLoad(this.gameObject);

        _pcPlatform = PLATFORM_STEAM; //switched to steam as default
        

        string file = Path.Combine(Application.streamingAssetsPath, "Platform.info");
        if (File.Exists(file))
        {
            // The file's lines are joined with no separator, so a file holding DRM_FREE selects
            // that backend. Any text that matches none of the constants falls through to Steam.
            _pcPlatform = string.Empty;

            var reader = new StreamReader(file);
            while(reader.EndOfStream == false)
            {
                _pcPlatform += reader.ReadLine();
            }
            reader.Close();
        }
        

        if (_pcPlatform == PLATFORM_DRM_FREE)
        {
            m_platformSpecifics = new DRMFreePlatformSpecifics();
        }
        else if (_pcPlatform == PLATFORM_UBISOFT)
        {
            m_platformSpecifics = new UplayPlatformSpecifics();
        }
        else if (_pcPlatform == PLATFORM_ODDISH)
        {
            m_platformSpecifics = new OddishPlatformSpecifics();
        }
        else
        {
            m_platformSpecifics = new SteamPlatformSpecifics();
        }
        
        // The return value of Initialize becomes m_bInitialized. When it is false, s_EverInialized
        // stays false and the guarded calls below do nothing or return their fallback values.
        m_bInitialized = m_platformSpecifics.Initialize();

        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.");
            return;
        }

        s_EverInialized = true;
    }

    private void OnEnable()
    {
        // Claims the static slot if it is empty. The backend's Enable runs only after a successful
        // Initialize.
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (!m_bInitialized)
            return;

        m_platformSpecifics.Enable();
    }
    private void OnDestroy()
    {
        // Only the registered instance clears the static and shuts the backend down. A duplicate
        // destroyed in Awake therefore leaves the live backend running.
        if (s_instance != this)
        {
            return;
        }

        s_instance = null;

        if (!m_bInitialized)
            return;

        m_platformSpecifics.ShutDown();
    }

    private void Update()
    {
        if (!m_bInitialized)
            return;

        //lateinitialize is called once the startscreen is visible, this is done since it is otherwise to early
        //to fetch the data from the platform
        if (_lateInitialize <= 2)
        {
            // The counter starts at 0: the first two Updates only count, the third calls
            // OnFrameLateInitialize, and from the fourth Update on the backend's Update runs every
            // frame. This means Oddish's ready signal and SDK pumping also wait until then.
            if ( _lateInitialize == 2)
                m_platformSpecifics.OnFrameLateInitialize();
            _lateInitialize++;
            return;
        }

        m_platformSpecifics.Update();
    }

    #endregion

    #region Functionality

    public void UpdateRichPresence(string presenceId)
    {
        if (PlatformManager.Initialized)
        { 
            Debug.Log("Changing the presence text to " + presenceId);
            m_platformSpecifics.UpdateRichPresence(presenceId);
        }
    }

    public void UpdatePlatformStat(GameStatType stat, float optionalData = 0)
    {
        if (PlatformManager.Initialized)
        {
            m_platformSpecifics.UpdatePlatformStat(stat, optionalData);
        }
    }

    #endregion

    #region Achievements

    public void AddAchievement(string name)
    {
        Debug.Log("Achievement complete: " + name);
        if (PlatformManager.Initialized)
        {
            m_platformSpecifics.AddAchievement(name);
        }
    }

    public void ClearAllAchievements()
    {
        if (PlatformManager.Initialized)
        {
            m_platformSpecifics.ClearAllAchievements();
        }
    }

    public void ClearAchievement(string achievementName)
    {
        if (PlatformManager.Initialized)
        {
            m_platformSpecifics.ClearAchievement(achievementName);
        }
    }

    #endregion

    #region User

    public string GetGamerTag()
    {
        if (PlatformManager.Initialized)
        {
            return m_platformSpecifics.GetGamerTag();
        }
        return "Eshe";
    }

    public void GetGamerPicture(Image image)
    {
        if (PlatformManager.Initialized)
        {
            m_platformSpecifics.GetGamerPicture(image);
        }
    }

    public void CurrentUserChanged()
    {
        //check if we need to switch to main menu
        if (!HasActiveUser() && LevelLoader.GetInstance() != null)
        {
            if (!LevelLoader.GetInstance().IsLoading)
            {
                if (!_listenLevelChange)
                {
                    _listenLevelChange = true;
                }
                PauseScreen.GetInstance().ResetConsoleSetup();
                // ResumeGame runs only if CurrentLevel does not yet report the start menu after
                // the load has been requested.
                LevelLoader.GetInstance().CleanLoadLevel("StartMenu", string.Empty);

                //avoid issues with loading during pause
                if (LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu")
                {
                    PauseScreen.GetInstance().ResumeGame();
                }
            }
            else
            {
                Invoke("CurrentUserChanged", 0.01f); //wait a frame till load is finished
                return;
            }
        }

        // Listeners on UserStateChanged, such as GamerId, are notified on every call that reaches
        // this point, whether or not a user is present.
        ActionDelegateOverride.Invoke(UserStateChanged);
    }

    public void CurrentUserProfileChanged()
    {
        ActionDelegateOverride.Invoke(UserProfileChanged);
    }

    public void ForceUserSignOut()
    {
        if (PlatformManager.Initialized)
        {
            m_platformSpecifics.ForceSignOutUser();
        }
    }

    /// <summary>
    /// Resets the save manager's state and clears the level-change flag; the sequence argument is
    /// not read.
    /// </summary>
    private void ResetSaveOnLevelLoaded(SequentiableBehaviour sequence)
    {
        SaveManager.GetInstance().ResetSaveManager();
        Debug.Log("Resetting Save files");

        if (_listenLevelChange)
        {
            _listenLevelChange = false;
        }       
    }

    #endregion

    #region Win Store Game

    public void ReadyToProceed()
    {
        if (_enableWhenReady != null)
        {
            _enableWhenReady.SetActive(true);
        }
    }

    #endregion

    #region Custom Outputs

    public bool HasActiveUser()
    {
        // Before initialization the user queries fall back to no user, id -1 and an empty id
        // string.
        if (!PlatformManager.Initialized)
            return false;
        return m_platformSpecifics.HasActiveUser();
    }

    public int GetCurrentUserId()
    {
        if (!PlatformManager.Initialized)
            return -1;
        return m_platformSpecifics.GetCurrentUserId();
    }

    public string GetCurrentUserIdString()
    {
        if (!PlatformManager.Initialized)
            return string.Empty;
        return m_platformSpecifics.GetCurrentUserIdString();
    }

    public void OpenHelp()
    {
        if (PlatformManager.Initialized)
        {
            m_platformSpecifics.OpenHelp();
        }
    }

    public string GetBuildId()
    {
        if (!PlatformManager.Initialized)
            return string.Empty;
        return m_platformSpecifics.GetBuildId();
    }

    public void TryConnectUser()
    {
        // Unlike the other forwarders this call has no Initialized check, so it relies on
        // m_platformSpecifics having been assigned in Awake.
        m_platformSpecifics.TryConnectUser();
    }

    public void ShowUserProfile()
    {
        if (PlatformManager.Initialized)
        {
            m_platformSpecifics.ShowUserProfile();
        }
    }

    #endregion
}
