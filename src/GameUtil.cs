/*
 * Gives static access to scene objects and shared game state for a Unity game. Cameras, the player
 * and several managers are either found lazily by tag or type on first access and cached in static
 * fields, or assigned by their owners through setters. It also holds game-wide state: additional
 * players with a count-change notification, time-scale multipliers, audio mixer groups and a quit
 * flag. It also holds lookup tables for controller sprite ids, floor names, achievement ids and
 * server error keys. Because Unity reports destroyed objects as null, the lazy getters search
 * again once their cached object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine.Audio;

public class GameUtil
{
    /// <summary>
    /// Public, so code outside the Input getter can read or replace the shared instance directly.
    /// </summary>
    public static PlayerInput _playerInput;
    private static InputManager _rewiredInputManager;
    private static int _monsterCounter;
    private static Camera _uiCamera;
    private static Camera _mapCamera;
    private static Pawn _playerPawn;
    private static GameObject _playerObject;
    private static GameObject _playerDynamicCameraBounds;
    private static GameObject _playerStaticCameraBounds;
    private static tk2dCamera _explorationCamera;
    public static AudioManager _playerAudioManager;
    private static MusicManager _musicManager;
    private static DynamicTextManager _dynamicTextManager;
    private static AcquiredMessageManager _acquiredMessageManager;
    private static ZoneTextManager _showTitleText;
    private static VoiceoverManager _voiceoverManager;
    private static EnergyManager _energyManager;
    private static UpgradeManager _upgradeManager;
    private static CurrencyManager _currencyManager;
    private static GunManager _gunManager;
    private static HealingManager _healingManager;
    private static ScreenshakeManager _screenshakeManager;
    private static VignetteManager _vignetteManager;
    private static ControllerGlyphs _glyphsManager;
    private static SectionMap _gameMap;
    private static EventManager _eventManager;
    private static BuffManager _buffManager;
    private static ControllersManager _controllersManager;
    private static MainThreadDispatcherManager _mainThreadDispatcherManager;
    private static AssetBundleManager _assetBundleManager;
    private static TargetDynamicHealthBar _dynamicHealthBar;
    private static LevelSettings _currentLevel;
    private static AudioListener _audioListener;

    /// A delegate to get noticed whenever a pawn is killed in the game
    public static ActionDelegate<Action<Pawn>> PawnKilled = new ActionDelegate<Action<Pawn>>();
    
    /// A delegate to get noticed whenever the number of player change
    public static ActionDelegate<Action<int>> NumberPlayerChanged = new ActionDelegate<Action<int>>();

    /// <summary>
    /// GetAdditionalPlayer indexes into this list, so removing a player shifts the index of every
    /// later one.
    /// </summary>
    private static List<AdditionalPlayer> _additionalPlayers = new List<AdditionalPlayer>();

    /// <summary>
    /// Duplicates are allowed and each entry counts once in the product that UpdateTimeScale writes
    /// into Time.timeScale.
    /// </summary>
    private static List<float> _timeModifiers = new List<float>();
    
    private static AudioMixerGroup _audioMusic = null;
    private static AudioMixerGroup _audioSFX = null;
    private static AudioMixerGroup _audioSubtitle = null;
    private static AudioMixerGroup _audioAmbience = null;

    private static bool _isQuitting = false;

    /// <summary>
    /// Maps PlayStation button names to sprite ids; the Xbox table below gives each counterpart the
    /// same id, e.g. upbutton and D-PadUp are both 18.
    /// </summary>
    private static Dictionary<string, int> _PS4SpriteIdsMapping = new Dictionary<string, int>
    {
        {"upbutton", 18},
        {"downbutton", 20},
        {"leftbutton", 21},
        {"rightbutton", 19},
        {"crossbutton", 6},
        {"squarebutton", 8},
        {"trianglebutton", 9},
        {"circlebutton", 7},
        {"L1button", 10},
        {"R1button", 11},
        {"L2button", 4},
        {"R2button", 5},
        {"L3button", 22},
        {"R3button", 23},
        {"SHAREbutton", 12},
        {"OPTIONSbutton", 13}
    };

    private static Dictionary<string, int> _XboxSpriteIdsMapping = new Dictionary<string, int>
    {
        {"D-PadUp", 18},
        {"D-PadDown", 20},
        {"D-PadLeft", 21},
        {"D-PadRight", 19},
        {"A", 6},
        {"X", 8},
        {"Y", 9},
        {"B", 7},
        {"LeftShoulder", 10},
        {"RightShoulder", 11},
        {"LeftTrigger", 4},
        {"RightTrigger", 5},
        {"LeftStickButton", 22},
        {"RightStickButton", 23},
        {"Back", 12},
        {"Start", 13}
    };

    /// <summary>
    /// Any FloorType not listed here makes an indexer lookup throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<FloorType, string> _floorTypeNameMapping = new Dictionary<FloorType, string>
    {
        {FloorType.DEFAULT, "Default"},
        {FloorType.EARTH_COLLISION, "EarthCollision"},
        {FloorType.GRASS_COLLISION, "GrassCollision"},
        {FloorType.MARBLE_COLLISION, "MarbleCollision"},
        {FloorType.METAL_COLLISION, "MetalCollision"},
        {FloorType.ROCK_COLLISION, "RockCollision"},
        {FloorType.ENERGY_COLLISION, "EnergyCollision"},
        {FloorType.OTHER, "Other"}
    };

    /// <summary>
    /// Maps achievement keys to ids that are stored as strings, not ints.
    /// </summary>
    private static Dictionary<string, string> _achievements = new Dictionary<string, string>
    {
        {"ability_first", "1"},
        {"horde_survived", "2"},
        {"miniboss_first", "3"},
        {"embrace_first", "4"},
        {"resist_first", "5"},
        {"resist_all", "6"},
        {"embrace_all", "7"},
        {"miniboss_all", "8"},
        {"ability_all", "9"},
        {"perk_all", "10"},
        {"perk_equip_3", "11"},
        {"r1_boss", "12"},
        {"r2_boss", "13"},
        {"r3_boss", "14"},
        {"r4_n_boss", "15"},
        {"r4_r_boss", "16"},
        {"r4_e_boss", "17"},
        {"perk_equip_1", "18"},
        {"currency_1", "19"},
        {"currency_2", "20"}
    };

    /// <summary>
    /// Turns a server result code, kept as a string, into a localization key that LocalizeText can
    /// resolve; code 0 maps to the success message.
    /// </summary>
    private static Dictionary<string, string> _localizedServerErrorCodes = new Dictionary<string, string>
    {
        {"0", "Menu.MailingList.Success"},
        {"100", "Menu.MailingList.ServerError.InvalidEmailFormat"},
        {"200", "Menu.MailingList.ServerError.PermissionInvalid"},
        {"300", "Menu.MailingList.ServerError.NoFirstName"},
    };

    /// <summary>
    /// Cache behind GetAnimationEventSplit, keyed by the event string's hash code; public, so other
    /// code can read or clear it.
    /// </summary>
    public static Dictionary<int, CachedSplitString> _cachedAnimationEventSplits = new Dictionary<int, CachedSplitString>();
    /// <summary>
    /// Same scheme for GetMultiEventSplit, which splits on '|' instead of ':'.
    /// </summary>
    public static Dictionary<int, CachedSplitString> _cachedMultiEventSplit = new Dictionary<int, CachedSplitString>();

    /// <summary>
    /// Empty means the path has not been built yet; AssetBundlePath fills it on first access.
    /// </summary>
    private static string _assetBundlePath = string.Empty;

    /// <summary>
    /// Creates one shared PlayerInput the first time it is read; later reads return that same
    /// instance.
    /// </summary>
    public static PlayerInput Input
    {
        get
        {
            if(_playerInput == null)
            {
                _playerInput = new PlayerInput();
            }

            return _playerInput;
        }
    }
        
    public static InputManager RewiredInputManager
    {
        get
        {
            if(_rewiredInputManager == null)
            {
                // There is no check for a missing object: if nothing carries the
                // RewiredInputManager tag, GetComponent is called on null and throws
                // NullReferenceException.
                _rewiredInputManager = GameObject.FindGameObjectWithTag("RewiredInputManager").GetComponent<InputManager>();
            }

            return _rewiredInputManager;
        }
    }
        
    /// <summary>
    /// True in the frame any of the four gameplay actions or the menu accept action goes down; the
    /// || chain stops at the first hit. bypassDisable is passed to every check, and the accept
    /// check also gets an extra true argument.
    /// </summary>
    public static bool AnyButtonPressed(bool bypassDisable = false)
    {
        if(   Input.GetButtonDown("Attack", bypassDisable)
            ||Input.GetButtonDown("RangedAttack", bypassDisable)
            ||Input.GetButtonDown("Jump", bypassDisable)
            ||Input.GetButtonDown("Dodge", bypassDisable)
            ||Input.GetButtonDown(GameUtil.GetLocalizedAcceptButton(), bypassDisable, true))
            {
                return true;
            }

        return false;
    }

    /// <summary>
    /// A missing key logs a warning and returns the key itself, so the raw key shows instead of an
    /// empty string.
    /// </summary>
    public static string LocalizeText(string key)
    {
        if (SmartLocalization.LanguageManager.Instance.HasKey(key))
        {
            return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
        }
        else
        {
            Debug.LogWarning("Localization: " + key + " is not a valid key");
            return key;
        }
    }

    public static int monsterCounter
    {
        get{ return _monsterCounter; }
        set { _monsterCounter = value; }
    }

    public static Camera UICamera
    {
        get
        {
            if (_uiCamera == null)
            {
                GameObject go = GameObject.FindGameObjectWithTag("UICamera");
                if (go != null)
                {
                    _uiCamera = go.GetComponent<Camera>();
                }
                else
                {
                    // Camera.main is returned but not cached, so the tag search repeats on every
                    // access until a UICamera-tagged object appears.
                    return Camera.main;
                }
            }
            return _uiCamera;
        }
    }

    public static Camera MapCamera
    {
        get
        {
            if (_mapCamera == null)
            {
                GameObject go = GameObject.FindGameObjectWithTag("MapCamera");
                if (go != null)
                {
                    _mapCamera = go.GetComponent<Camera>();
                }
                else
                {
                    // Same fallback as UICamera: Camera.main is returned uncached and the search
                    // repeats next time.
                    return Camera.main;
                }
            }
            return _mapCamera;
        }
    }

    public static Pawn PlayerPawn
    {
        get
        {
            // Goes through PlayerObject, so reading PlayerPawn also caches the player object; the
            // Pawn may sit on the player itself or on any active child.
            if(_playerPawn == null && PlayerObject != null )
            {
                _playerPawn = PlayerObject.GetComponentInChildren<Pawn>();
            }

            return _playerPawn;
        }
    }

    public static GameObject PlayerObject
    {
        get
        {
            if(_playerObject == null )
            {
                // FindGameObjectWithTag returns null when no object has the tag; the null is
                // stored and the search repeats on the next access.
                _playerObject = GameObject.FindGameObjectWithTag("Player");
            }

            return _playerObject;
        }
    }

    public static GameObject PlayerDynamicCameraBounds
    {
        get
        {
            if(_playerDynamicCameraBounds == null )
            {
                _playerDynamicCameraBounds = GameObject.FindGameObjectWithTag("DynamicCameraBounds");
            }

            return _playerDynamicCameraBounds;
        }
    }

    public static GameObject PlayerStaticCameraBounds
    {
        get
        {
            if(_playerStaticCameraBounds == null )
            {
                _playerStaticCameraBounds = GameObject.FindGameObjectWithTag("StaticCameraBounds");
            }

            return _playerStaticCameraBounds;
        }
    }

    public static tk2dCamera ExplorationCamera
    {
        get
        {
            // Null when there is no main camera or it has no tk2dCamera; the lookup is retried on
            // later reads.
            if(_explorationCamera ==  null && Camera.main != null )
            {
                _explorationCamera = Camera.main.GetComponent<tk2dCamera>();
            }
            return _explorationCamera;
        }
    }

    public static AudioManager PlayerAudioManager
    {
        get
        {
            // Reads the field _playerObject rather than PlayerObject, so this stays null until
            // PlayerObject or PlayerPawn has already located the player.
            if(_playerAudioManager == null && _playerObject != null)
            {
                _playerAudioManager = _playerObject.GetComponentInChildren<AudioManager>();
            }

            return _playerAudioManager;
        }
    }

    public static MusicManager MusicManager
    {
        get
        {
            if(_musicManager == null)
            {
                // No null check: a scene without a MusicManager-tagged object makes this throw on
                // first access.
                _musicManager = GameObject.FindGameObjectWithTag("MusicManager").GetComponent<MusicManager>();
            }

            return _musicManager;
        }
    }

    /// <summary>
    /// The setter-backed services from here on are not searched for; they stay null until some code
    /// assigns them.
    /// </summary>
    public static DynamicTextManager DynamicTextManager
    {
        set{ _dynamicTextManager = value; }
        get{ return _dynamicTextManager; }
    }

    public static AcquiredMessageManager AcquiredMessageManager
    {
        set{ _acquiredMessageManager = value; }
        get{ return _acquiredMessageManager; }
    }

    public static ZoneTextManager ZoneTextManager
    {
        set { _showTitleText = value; }
        get { return _showTitleText; }
    }

    public static VoiceoverManager VoiceoverManager
    {
        set{ _voiceoverManager = value; }
        get{ return _voiceoverManager; }
    }

    public static EnergyManager EnergyManager
    {
        set { _energyManager = value; }
        get { return _energyManager; }
    }

    public static UpgradeManager UpgradeManager
    {
        get
        {
            if (_upgradeManager == null)
            {
                // Searched by tag like the cameras, but a missing object just leaves the result
                // null and the search repeats next time.
                GameObject go = GameObject.FindGameObjectWithTag("UpgradeManager");
                if (go != null)
                {
                    _upgradeManager = go.GetComponent<UpgradeManager>();
                }
            }

            return _upgradeManager;
        }
    }

    public static CurrencyManager CurrencyManager
    {
        set { _currencyManager = value; }
        get { return _currencyManager; }
    }

    public static GunManager GunManager
    {
        set { _gunManager = value; }
        get { return _gunManager; }
    }

    public static HealingManager HealingManager
    {
        set { _healingManager = value; }
        get { return _healingManager; }
    }

    public static ScreenshakeManager ScreenshakeManager
    {
        set { _screenshakeManager = value; }
        get { return _screenshakeManager; }
    }

    public static VignetteManager VignetteManager
    {
        set { _vignetteManager = value; }
        get { return _vignetteManager; }
    }

    public static ControllerGlyphs GlyphsManager
    {
        set { _glyphsManager = value; }
        get { return _glyphsManager; }
    }

    public static SectionMap GameMap
    {
        set { _gameMap = value; }
        get { return _gameMap; }
    }

    public static EventManager EventManager
    {
        set { _eventManager = value; }
        get { return _eventManager; }
    }
    
    public static BuffManager BuffManager
    {
        set { _buffManager = value; }
        get { return _buffManager; }
    }

    public static ControllersManager ControllersManager
    {
        set { _controllersManager = value; }
        get { return _controllersManager; }
    }

    public static MainThreadDispatcherManager MainThreadDispatcherManager
    {
        set { _mainThreadDispatcherManager = value; }
        get { return _mainThreadDispatcherManager; }
    }

    public static AssetBundleManager AssetBundleManager
    {
        set { _assetBundleManager = value; }
        get { return _assetBundleManager; }
    }

    public static TargetDynamicHealthBar dynamicHealthBar
    {
        set { _dynamicHealthBar = value; }
        get { return _dynamicHealthBar; }
    }

    public static LevelSettings CurrentLevel
    {
        get
        {
            if (_currentLevel == null)
            {
                // FindObjectOfType returns the first active LevelSettings in the loaded scenes;
                // the scan repeats on each access while none exists.
                _currentLevel = GameObject.FindObjectOfType<LevelSettings>();
            }

            return _currentLevel;
        }
    }

    public static AudioListener AudioListener
    {
        get
        {
            if (_audioListener == null)
            {
                // Walks from the exploration camera to its parent and searches that parent's
                // children, so this throws if ExplorationCamera is null or its camera has no
                // parent.
                _audioListener = ExplorationCamera.transform.parent.GetComponentInChildren<AudioListener>();
            }

            return _audioListener;
        }
    }

    /// <summary>
    /// Returns the layers this layer collides with in the 2D collision matrix, not the single-bit
    /// mask 1 &lt;&lt; layer.
    /// </summary>
    public static int GetLayerMaskFromLayer(int layer)
    {
        return Physics2D.GetLayerCollisionMask(layer);
    }

    public static void ChangeMeshColor(Mesh mesh, Color color)
    {
        if (mesh != null)
        {
            Vector3[] vertices = mesh.vertices;
            // One color per vertex, all the same; the Color to Color32 conversion clamps each
            // channel into 0–255. A null mesh is left alone.
            Color32[] colors = new Color32[vertices.Length];

            for (int i = 0; i < vertices.Length; i++)
            {
                colors[i] = color;
            }

            mesh.colors32 = colors;
        }
    }
    
    public static void NotifyPawnKilled(Pawn pawn)
    {
        // Hands the pawn to PawnKilled's subscribers through ActionDelegateOverride.Invoke.
        ActionDelegateOverride.Invoke(GameUtil.PawnKilled, pawn);
    }

    public static void AddAdditionalPlayer(AdditionalPlayer additionalPlayer)
    {
        _additionalPlayers.Add(additionalPlayer);
        // Notifies with the new count; adding the same player twice is not prevented and counts
        // twice.
        ActionDelegateOverride.Invoke(NumberPlayerChanged, nbAdditionalPlayer);
    }

    public static void RemoveAdditionalPlayer(AdditionalPlayer additionalPlayer)
    {
        _additionalPlayers.Remove(additionalPlayer);
        // List.Remove drops only the first matching entry and does nothing when it is absent, but
        // the count notification fires either way.
        ActionDelegateOverride.Invoke(NumberPlayerChanged, nbAdditionalPlayer);
    }
        
    public static GameObject GetAdditionalPlayer(int id)
    {
        // Looks up by list position, not player id; an id at or past the count returns null, while
        // a negative id passes this check and throws ArgumentOutOfRangeException.
        if(id < _additionalPlayers.Count)
        {
            return _additionalPlayers[id].gameObject;
        }
        return null;
    }
        
    public static GameObject GetAdditionalPlayerByPlayerId(int id)
    {
        // Linear search on each entry's _id, returning the first match or null.
        for(int i = 0; i < _additionalPlayers.Count; i++ )
        {
            if(_additionalPlayers[i]._id == id)
            {
                return _additionalPlayers[i].gameObject;
            }
        }
        return null;
    }

    public static int nbAdditionalPlayer
    {
        get
        {
            return _additionalPlayers.Count;
        }
    }

    // Force an enumerator to run to the end
    public static void RunThroughEnumerator(IEnumerator enumerator)
    {
        // Discards each yielded value, so a coroutine runs to completion inside this one call
        // without waiting on its yield instructions; an enumerator that never ends never returns.
        while (enumerator.MoveNext())
        {

        }
    }

    /// <summary>
    /// Tries three places in order: the collider's own object, its direct parent, then the attached
    /// Rigidbody2D's object and its children; null when none holds a Pawn.
    /// </summary>
    public static Pawn GetColliderBestPawn(Collider2D collider)
    {
        Pawn pawn = collider.GetComponent<Pawn>();

        if (pawn == null && collider.transform.parent != null)
        {
            pawn = collider.transform.parent.GetComponent<Pawn>();
        }

        if (pawn == null && collider.attachedRigidbody != null)
        {
            pawn = collider.attachedRigidbody.GetComponentInChildren<Pawn>();
        }

        return pawn;
    }

    public static bool currentPlatformSupportRetroactiveAchievement
    {
        get
        {
            return true;
        }
    }

    public static bool IsConsole(ConsoleType type = ConsoleType.CONSOLE_ANY)
    {
        // Only PC returns true unconditionally; ODDISH returns true when PlatformManager reports
        // the "ODDISH" pc platform, and every other value, CONSOLE_ANY included, returns false.
        bool toReturn = false;
        switch (type)
        {
            case ConsoleType.CONSOLE_ANY:
                {
                    break;
                }
            case ConsoleType.CONSOLE_XBOX_ONE:
                {
                    break;
                }
            case ConsoleType.CONSOLE_PS4:
                {
                    break;
                }
            case ConsoleType.CONSOLE_WII_U:
                {
                    break;
                }
            case ConsoleType.CONSOLE_SWITCH:
                {
                    break;
                }
            case ConsoleType.CONSOLE_WSA_PC:
                {
                    break;
                }
            case ConsoleType.CONSOLE_WSA_XBOX:
                {
                    break;
                }
            case ConsoleType.PC:
                {
                    toReturn = true;
                    break;
                }
            case ConsoleType.ODDISH:
                {
                    if (PlatformManager.Instance.pcPlatform == "ODDISH")
                    {
                        toReturn = true;
                    }
                    break;
                }
        }
        return toReturn;
    }

    public static T CreateGameObject<T>(Transform parent, string name) where T : Component
    {
        GameObject go = CreateGameObject(parent, name);
        
        // Returns the new component rather than the GameObject it was added to.
        return go.AddComponent<T>();
    }

    public static GameObject CreateGameObject(Transform parent, string name)
    {
        // The initializer assigns parent before the local values, so the object sits at its
        // parent's origin with identity rotation and unit scale; with a null parent it sits at the
        // world origin.
        return new GameObject(name)
        {
            transform =
            {
                parent = parent,
                localPosition = Vector3.zero,
                localRotation = Quaternion.identity,
                localScale = Vector3.one
            }
        };
    }

    public static string GetLocalizedBackButton()
    {
        return "BackMenu";
    }

    public static string GetLocalizedAcceptButton()
    {
        // An input action name, not display text; AnyButtonPressed passes it to
        // Input.GetButtonDown.
        return "ActionMenu";
    }

    public static void AddTimeModifier(float timeModifier)
    {
        // Each add or remove recomputes Time.timeScale from the whole list.
        _timeModifiers.Add(timeModifier);
        UpdateTimeScale();
    }

    public static void RemoveTimeModifier(float timeModifier)
    {
        // Removes only the first entry with exactly this float value, so a value added twice still
        // applies once afterwards; RemoveTimeModifiers clears every copy.
        _timeModifiers.Remove(timeModifier);
        UpdateTimeScale();
    }

    public static void RemoveTimeModifiers(float timeModifier)
    {
        _timeModifiers.RemoveAll(t => t == timeModifier);
        UpdateTimeScale();
    }

    private static void UpdateTimeScale()
    {
        // Starts from 1 and multiplies in each modifier: an empty list gives 1, modifiers 0.5 and
        // 0.2 give 0.1, and any 0 freezes time until it is removed.
        float timeScale = 1f;
        for (int i = 0; i < _timeModifiers.Count; i++)
        {
            timeScale *= _timeModifiers[i];
        }
        
        Time.timeScale = timeScale;
    }

    public static void AddTempFlag(GameFlag flag)
    {
        // The temp-flag helpers call the current save game's flag methods with the second argument
        // true, so SaveManager must already hold a current save game.
        SaveManager.GetInstance().currentSaveGame.AddFlag(flag, true);
    }

    public static void RemoveTempFlag(GameFlag flag)
    {
        SaveManager.GetInstance().currentSaveGame.RemoveFlag(flag, true);
    }

    public static bool HasTempFlag(GameFlag flag)
    {
        return SaveManager.GetInstance().currentSaveGame.HasFlag(flag, true);
    }

    /// <summary>
    /// The mixer groups start null and change only through these setters.
    /// </summary>
    public static AudioMixerGroup audioMusic
    {
        get { return _audioMusic; }
        set { _audioMusic = value; }
    }

    public static AudioMixerGroup audioSFX
    {
        get { return _audioSFX; }
        set { _audioSFX = value; }
    }

    public static AudioMixerGroup audioSubtitle
    {
        get { return _audioSubtitle; }
        set { _audioSubtitle = value; }
    }

    public static AudioMixerGroup audioAmbience
    {
        get { return _audioAmbience; }
        set { _audioAmbience = value; }
    }

    public static bool isQuitting
    {
        get
        {
            return _isQuitting;
        }
        set
        {
            _isQuitting = value;
        }
    }

    /// <summary>
    /// The table getters return the live dictionaries, not copies, so a change made through one is
    /// seen by every caller.
    /// </summary>
    public static Dictionary<string, int> PS4SpriteIdsMapping
    {
        get
        {
            return _PS4SpriteIdsMapping;
        }
    }

    public static Dictionary<string, int> XboxSpriteIdsMapping
    {
        get
        {
            return _XboxSpriteIdsMapping;
        }
    }

    public static Dictionary<FloorType, string> FloorTypeNameMapping
    {
        get
        {
            return _floorTypeNameMapping;
        }
    }

    /// <summary>
    /// Prepends each ancestor's name and a backslash up to the root, e.g. Gun under Arm under
    /// Player gives Player\Arm\Gun.
    /// </summary>
    public static string GetGameObjectPath(Transform t)
    {
        Transform child = t;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(child.name);
        while (child.parent != null)
        {
            stringBuilder.Insert(0, "\\");
            child = child.parent;
            stringBuilder.Insert(0, child.name);
        }
        return stringBuilder.ToString();
    }

    public static Dictionary<string, string> GameAchievements
    {
        get
        {
            return _achievements;
        }
    }

    public static Dictionary<string, string> LocalizedServerErrorCodes
    {
        get
        {
            return _localizedServerErrorCodes;
        }
    }

    /// <summary>
    /// Holds the split array by reference, so every caller of a cache gets the same array.
    /// </summary>
    public class CachedSplitString
    {
        public string[] splitAnimationEvents;
    }

    public static CachedSplitString GetAnimationEventSplit(ref string animationEvent)
    {
        // The first call for a hash code splits on ':' and stores the result; later calls return
        // that stored array, so a caller that changes it changes it for every later caller.
        int hashCode = animationEvent.GetHashCode();
        if (!_cachedAnimationEventSplits.ContainsKey(hashCode))
        {
            CachedSplitString cachedSplit = new CachedSplitString();
            cachedSplit.splitAnimationEvents = animationEvent.Split(':');
            _cachedAnimationEventSplits.Add(hashCode, cachedSplit);
        }

        return _cachedAnimationEventSplits[hashCode];
    }

    public static CachedSplitString GetMultiEventSplit(ref string animationEvent)
    {
        // Stored in its own dictionary, so one string can have both its ':' and '|' splits cached.
        int hashCode = animationEvent.GetHashCode();
        if (!_cachedMultiEventSplit.ContainsKey(hashCode))
        {
            CachedSplitString cachedSplit = new CachedSplitString();
            cachedSplit.splitAnimationEvents = animationEvent.Split('|');
            _cachedMultiEventSplit.Add(hashCode, cachedSplit);
        }

        return _cachedMultiEventSplit[hashCode];
    }

    /// <summary>
    /// Shrinks by removing the tail, or grows by copying list[0] rather than appending defaults:
    /// [a, b] resized to 4 becomes [a, b, a, a]. An empty list first gets one new T(), so resizing
    /// it to 3 yields three defaults.
    /// </summary>
    public static void ResizeStructList<T>(List<T> list, int newSize) where T : struct
    {
        if (newSize == 0)
        {
            // After clearing, Count is 0, so neither branch below runs for a size of 0.
            list.Clear();
        }

        if (list.Count > newSize)
        {
            // A negative newSize reaches RemoveRange with a negative index and throws
            // ArgumentOutOfRangeException.
            list.RemoveRange(newSize, list.Count-newSize);
        }
        else if (list.Count < newSize)
        {
            // Raising capacity once up front avoids repeated reallocations while adding.
            list.Capacity = Mathf.Max(list.Capacity, newSize);

            int numStructsToAdd = newSize - list.Count;
            if (list.Count == 0 && numStructsToAdd > 0)
            {
                list.Add(new T());
                numStructsToAdd--;
            }

            for (int i = 0; i < numStructsToAdd; ++i)
            {
                list.Add(list[0]);
            }
        }
    }

    public static T GetComponentInParentIncludingInactives<T>(GameObject go) where T : MonoBehaviour
    {
        // The default parent implementation doesn't check inactive objects, so check them as a fallback
        T component = go.GetComponentInParent<T>();
        if (component != null)
        {
            return component;
        }

        // Passing true includes inactive objects; the first element of the result is returned.
        T[] ts = go.GetComponentsInParent<T>(true);
        if (ts.Length > 0)
        {
            return ts[0];
        }
        
        return null;
    }

    /// <summary>
    /// Makes a blocking HTTP request and returns at most the first 80 characters of a success
    /// response; any exception, including the WebException GetResponse throws for an error status,
    /// yields an empty string.
    /// </summary>
    public static string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        try
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Codes 200 through 298 count as success; any other code leaves html empty.
                bool is_success = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (is_success)
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        // A single Read fills at most 80 characters, and all 80 slots are
                        // appended, so slots the read left unfilled add '\0' characters to the
                        // result.
                        char[] cs = new char[80];
                        sr.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return string.Empty;
        }
        
        return html;
    }

    public static string AssetBundlePath
    {
        get
        {
            // Built once: a streamingAssetsPath X becomes X\AssetBundles\StandaloneWindows\ with a
            // trailing backslash.
            if (_assetBundlePath == string.Empty)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder(Application.streamingAssetsPath);
                builder.Append("\\").Append("AssetBundles\\StandaloneWindows").Append("\\");
                _assetBundlePath = builder.ToString();
            }
            return _assetBundlePath;
        }
    }
}
