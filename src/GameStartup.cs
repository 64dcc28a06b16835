/*
 * Sets up shared audio, video and frame-rate state when the scene loads, then serves as a debug
 * console driven by the buttons of Rewired player 0. Awake copies the four Inspector mixer groups
 * into GameUtil statics, applies the saved video options, caps the frame rate by platform and
 * appends every log message to a text file. Update polls one button per debug action each frame
 * and edits currency, ammo, player state, save flags, HUD placement and four private display
 * switches. A focus change mutes audio and disables input, and quitting saves all game files. The
 * two Display methods draw IMGUI labels, which render only when called during an OnGUI pass; the
 * memory figures they show are sampled in Update at the moment the misc display is switched on.
 */
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Profiling;
using UnityEngine.Rendering;

public class GameStartup : MonoBehaviour
{
    /// <summary>
    /// Mixer groups assigned in the Inspector; Awake publishes them through GameUtil's static
    /// fields, so anything reading those fields before this Awake has run finds whatever they held
    /// before.
    /// </summary>
    public AudioMixerGroup _audioMusic = null;
    public AudioMixerGroup _audioSFX = null;
    public AudioMixerGroup _audioSubtitle = null;
    public AudioMixerGroup _audioAmbience = null;

    /// <summary>
    /// Debug display switches that start off and are flipped by the toggle buttons in Update.
    /// </summary>
    private bool _displayRoomInformation = false;
    private bool _displayCurrentRoomGenerated = false;
    private bool _displayMiscInformation = false;
    private bool _displayPlayerInformation = false;

    /// <summary>
    /// Memory figures in mebibytes, sampled only when the misc display is switched on, so they stay
    /// at zero until the first sample and do not update while the display stays on.
    /// </summary>
    private float _usedHeapMemory = 0f;
    private float _allocatedMemory = 0f;

    /// <summary>
    /// Work done in Awake happens before any Start method in the scene runs, so the audio groups
    /// and frame settings are already in place by then.
    /// </summary>
    private void Awake()
    {
        GameUtil.audioMusic = _audioMusic;
        GameUtil.audioSFX = _audioSFX;
        GameUtil.audioSubtitle = _audioSubtitle;
        GameUtil.audioAmbience = _audioAmbience;

        // Reapplies the video options stored in the save manager's options object.
        SaveManager.GetInstance().saveOptions.ApplyVideoSettings(false);

        // Console builds are capped at 60 frames per second and every other platform at 200.
        if (GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 200;
        }
        // Lets at most two frames be queued ahead of the GPU.
        QualitySettings.maxQueuedFrames = 2;
        // Cursor visibility follows the input layer's cursor state instead of Unity's default of
        // visible.
        Cursor.visible = GameUtil.Input.GetCursorActive();

        // The threaded variant of the log event fires for messages logged from any thread, so the
        // handler can run off the main thread.
        Application.logMessageReceivedThreaded += Application_logMessageReceivedThreaded;
    }

    private void Application_logMessageReceivedThreaded(string condition, string stackTrace, LogType type)
    {
        // Each message is written as its text, a newline, its stack trace and a blank line; the
        // log type is not recorded, and AppendAllText creates the file if missing and otherwise
        // only adds to it, so it grows across sessions.
        File.AppendAllText(Application.persistentDataPath + "/output.txt", condition + "\n" + stackTrace + "\n\n");
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// GetButtonDown is true only in the frame a button goes down, so holding a button fires its
    /// action once; several actions pressed together all run in this frame, in the order written
    /// here.
    /// </summary>
    private void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("ToggleFullScreen"))
        {
            // The new fullscreen state is copied into the saved options and written to the options
            // file straight away.
            Screen.fullScreen = !Screen.fullScreen;
            SaveManager.GetInstance().saveOptions.fullScreenEnabled = Screen.fullScreen;
            SaveManager.GetInstance().SaveOptionsFile();
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("CheatCurrency"))
        {
            // Each press adds 10000 shards with no upper limit applied here.
            GameUtil.CurrencyManager.normalShards += 10000;
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("CheatClearCurrency"))
        {
            GameUtil.CurrencyManager.normalShards = 0;
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("CheatAmmo"))
        {
            // Refills ammo to the gun manager's current maximum rather than a fixed amount.
            GameUtil.GunManager.ammo = GameUtil.GunManager.maxAmmo;
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("MakeInvulnerable"))
        {
            // Flips invulnerability, so a second press turns it off again.
            GameUtil.PlayerPawn.isInvulnerable = !GameUtil.PlayerPawn.isInvulnerable;
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("EtherealMode"))
        {
            // Same toggle pattern for the ethereal temp flag: added when absent, removed when
            // present.
            if (!GameUtil.HasTempFlag(GameFlag.TEMP_PLAYER_ETHEREAL))
            {
                GameUtil.AddTempFlag(GameFlag.TEMP_PLAYER_ETHEREAL);
            }
            else
            {
                GameUtil.RemoveTempFlag(GameFlag.TEMP_PLAYER_ETHEREAL);
            }
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("CheatElderFragment"))
        {
            GameUtil.CurrencyManager.elderFragments++;
        }

        // Clears twenty flags from the current save: seven ability corruption flags, seven
        // destroyed-shard flags and six resist abilities; every call here passes false as the
        // second argument.
        if (ReInput.players.GetPlayer(0).GetButtonDown("CheatResetCorruptResist"))
        {
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_DOUBLEJUMP_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_GUN_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_HOOKSHOT_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_SHIELD_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_SMASHATTACK_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_TECHDASH_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_WALLRUN_CORRUPTED, false);

            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_01, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_02, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_03, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_04, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_05, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_06, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_07, false);

            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_ATTACK, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_CRIT, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_GUN, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_JUMP, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_ROLL, false);
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.ABILITY_RESIST_SLAM, false);
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("ToggleSaving"))
        {
            SaveManager.GetInstance().savingEnabled = !SaveManager.GetInstance().savingEnabled;
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("ToggleUI"))
        {
            GameUtil.UICamera.enabled = !GameUtil.UICamera.enabled;
        }

        // Adds the same seven ability corruption flags that the reset action removes first.
        if (ReInput.players.GetPlayer(0).GetButtonDown("CheatCorruptAll"))
        {
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_DOUBLEJUMP_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_GUN_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_HOOKSHOT_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_SHIELD_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_SMASHATTACK_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_TECHDASH_CORRUPTED, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_WALLRUN_CORRUPTED, false);
        }

        // Adds the seven destroyed-shard flags and six resist abilities, the remaining thirteen
        // flags that the reset action clears.
        if (ReInput.players.GetPlayer(0).GetButtonDown("CheatResistAll"))
        {
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_01, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_02, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_03, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_04, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_05, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_06, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.RESIST_CORRUPTED_SHARD_DESTROYED_07, false);

            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_ATTACK, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_CRIT, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_GUN, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_JUMP, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_ROLL, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_RESIST_SLAM, false);
        }

        // Opens the three hub entrances and sets the flag that stands for all perks and abilities.
        if (ReInput.players.GetPlayer(0).GetButtonDown("CheatUnlockAll"))
        {
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.HUB_R1_ENTRANCE_OPEN, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.HUB_R2_ENTRANCE_OPEN, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.HUB_R3_ENTRANCE_OPEN, false);
            SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ADD_ALL_PERKS_AND_ABILITIES, false);
        }

        // The HUD is hidden by moving objects tagged HUD far along z, not by deactivating them, so
        // they keep running while out of view.
        if (ReInput.players.GetPlayer(0).GetButtonDown("RemoveHUD"))
        {
            GameObject[] hudElements = GameObject.FindGameObjectsWithTag("HUD");
            // The first tagged object's local z decides the direction: exactly 0 means the HUD is
            // showing and all objects are pushed away; any other value brings all back. With no
            // tagged objects disableHud is false, nothing moves and only the pointer flag is
            // cleared.
            bool disableHud = hudElements.Length > 0 ? hudElements[0].transform.localPosition.z == 0 : false;

            foreach (GameObject hud in hudElements)
            {
                if (hud != null)
                {
                    if (disableHud)
                    {
                        // Vector3.back * 10000 is (0, 0, -10000) and replaces the whole local
                        // position, so x and y become zero as well, and showing again sets them to
                        // zero too.
                        hud.transform.localPosition = Vector3.back * 10000;
                    }
                    else
                    {
                        hud.transform.localPosition = Vector3.zero;
                    }
                }
            }

            // Player pointers follow the HUD: the flag is added when hiding and removed when
            // showing; these calls pass true, unlike the other flag edits in Update.
            if (!disableHud)
            {
                SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.TEMP_DISABLE_PLAYER_POINTERS, true);
            }
            else
            {
                SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.TEMP_DISABLE_PLAYER_POINTERS, true);
            }
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("ToggleRoomInfo"))
        {
            _displayRoomInformation = !_displayRoomInformation;
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("ToggleRoomsBeingGenerated"))
        {
            _displayCurrentRoomGenerated = !_displayCurrentRoomGenerated;
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("DisplayAllCameraBoundsActive"))
        {
            // Only the switch-on press samples memory, after a forced full garbage collection so
            // that collectable garbage is not counted in the heap figure; switching off keeps the
            // last sample.
            _displayMiscInformation = !_displayMiscInformation;

            if (_displayMiscInformation)
            {
                System.GC.Collect();
                // Dividing the byte counts by 1048576 (1024 × 1024) gives mebibytes; for example
                // 52428800 bytes becomes 50.
                _usedHeapMemory = Profiler.GetMonoUsedSizeLong() / 1048576.0f;
                _allocatedMemory = Profiler.GetTotalAllocatedMemoryLong() / 1048576.0f;
            }
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("TogglePlayerStats"))
        {
            _displayPlayerInformation = !_displayPlayerInformation;
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // On losing focus, input is disabled and the global listener volume is muted; only the
        // Xbox WSA console branch also saves every game file, passing true.
        if (!focusStatus)
        {
            GameUtil.Input.SetOutOfFocusDisable(true);
            AudioListener.volume = 0;

            if (GameUtil.IsConsole(ConsoleType.CONSOLE_WSA_XBOX))
            {
                SaveManager.GetInstance().SaveAllGameFiles(true);
            }
        }
        else
        {
            // On regaining focus the cursor visibility is reapplied and the volume set back to
            // exactly 1, overwriting any other listener volume set earlier.
            GameUtil.Input.SetOutOfFocusDisable(false);
            Cursor.visible = GameUtil.Input.GetCursorActive();

            AudioListener.volume = 1;
        }
    }

    void OnApplicationQuit()
    {
        // The quitting flag is set before the monster log and game files are written, so code that
        // checks it during those saves already sees it set.
        GameUtil.isQuitting = true;
        ActiveMonsterDebugLog.GetInstance().SaveLogToFile();
        SaveManager.GetInstance().SaveAllGameFiles(false);
    }

    /// <summary>
    /// Labels are 400 by 20 boxes at x = 10, starting at y = 25 and moving down 15 per line, with
    /// an extra 40 between sections; nothing limits the total height.
    /// </summary>
    public void DisplayMiscDebugInfo()
    {
        int textCount = 25;
        GUIStyle guiTextStyle = new GUIStyle();
        guiTextStyle.normal.textColor = Color.white;

        GUI.Label(new Rect(10, textCount, 400, 20), "ALL CAMERA BOUNDS ACTIVE", guiTextStyle);
        textCount += 15;

        string guiLabelMessage = string.Empty;
        // GetComponentInParent checks the exploration camera's own object first and then its
        // ancestors.
        CameraContoller cameraController = GameUtil.ExplorationCamera.transform.GetComponentInParent<CameraContoller>();
        foreach (CameraBounds go in cameraController.followObjects)
        {
            Transform goAnalysed = go.transform;
            // Builds a path label from the bounds object up through its parents, joined by '|',
            // stopping once it appends a parent whose name matches the root's name. For B under
            // Room under root Level: Room does not match, giving B|Room; Level matches, giving
            // B|Room|Level. Because names are compared, an ancestor sharing the root's name ends
            // the path early.
            guiLabelMessage = goAnalysed.gameObject.name;

            bool endReached = false;
            for (; !endReached && goAnalysed.parent; goAnalysed = goAnalysed.transform.parent)
            {
                if (goAnalysed.parent.name == go.transform.root.name)
                {
                    endReached = true;
                }

                guiLabelMessage += "|" + goAnalysed.parent.name;
            }

            GUI.Label(new Rect(10, textCount, 400, 20), guiLabelMessage, guiTextStyle);
            textCount += 15;
        }

        textCount += 40;
        GUI.Label(new Rect(10, textCount, 400, 20), "ALL CAMERA BOUNDS DECAYING", guiTextStyle);
        textCount += 15;

        // An empty decaying list prints a single NONE line instead of paths.
        if (cameraController.decayingBounds.Count != 0)
        {
            for (int i = 0; i < cameraController.decayingBounds.Count; ++i)
            {
                // Builds the same parent-path label as above for each decaying bound's object.
                Transform goAnalysed = cameraController.decayingBounds[i].cameraBoundsGo.transform;
                guiLabelMessage = goAnalysed.gameObject.name;

                bool endReached = false;
                for (; !endReached && goAnalysed.parent; goAnalysed = goAnalysed.transform.parent)
                {
                    if (goAnalysed.parent.name == cameraController.decayingBounds[i].cameraBoundsGo.transform.root.name)
                    {
                        endReached = true;
                    }

                    guiLabelMessage += "|" + goAnalysed.parent.name;
                }

                GUI.Label(new Rect(10, textCount, 400, 20), guiLabelMessage, guiTextStyle);
                textCount += 15;
            }
        }
        else
        {
            GUI.Label(new Rect(10, textCount, 400, 20), "NONE", guiTextStyle);
            textCount += 15;
        }

        textCount += 40;
        GUI.Label(new Rect(10, textCount, 400, 20), "MEMORY USED", guiTextStyle);
        textCount += 15;

        // These show the values sampled when the display was switched on, not live figures.
        GUI.Label(new Rect(10, textCount, 400, 20), "Used heap size: " + _usedHeapMemory.ToString() + " MB", guiTextStyle);
        textCount += 15;
        GUI.Label(new Rect(10, textCount, 400, 20), "Total allocated memory: " + _allocatedMemory.ToString() + " MB", guiTextStyle);
        textCount += 15;

        GUI.Label(new Rect(10, textCount, 400, 20), "Current resolution: " + Screen.currentResolution.ToString(), guiTextStyle);

        textCount += 40;
        GUI.Label(new Rect(10, textCount, 400, 20), "LAST PLAYED VOICEOVERS", guiTextStyle);
        textCount += 15;

        // One label per history entry in enumeration order, so a long history simply runs further
        // down the screen.
        foreach (string voiceoverSequence in GameUtil.VoiceoverManager.voiceoverHistory)
        {
            GUI.Label(new Rect(10, textCount, 400, 20), voiceoverSequence, guiTextStyle);
            textCount += 15;
        }
    }

    public void DisplayPlayerInformation()
    {
        // Nothing is drawn when the player object has no PlayerStats component.
        PlayerStats playerStats = GameUtil.PlayerObject.GetComponent<PlayerStats>();

        if (playerStats != null)
        {
            int textCount = 25;
            GUIStyle guiTextStyle = new GUIStyle();
            guiTextStyle.normal.textColor = Color.white;

            // Fifteen stats follow, each labelled with its enum name and the value GetPlayerStat
            // returns.
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.ARMOR.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.ARMOR), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.HEALTH.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.HEALTH), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.SHIELD.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.SHIELD), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.LUCK.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.LUCK), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.DAMAGE.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.DAMAGE), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.GUN_DAMAGE.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.GUN_DAMAGE), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.CRIT_CHANCE.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.CRIT_CHANCE), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.CRIT_DAMAGE.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.CRIT_DAMAGE), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.MAX_ENERGY.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.MAX_ENERGY), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.ENERGY_REGEN.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.ENERGY_REGEN), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.SHIELD_REGEN.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.SHIELD_REGEN), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.SHIELD_DOWNTIME.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.SHIELD_DOWNTIME), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.MAX_AMMO.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.MAX_AMMO), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.MAX_ELIXIR.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.MAX_ELIXIR), guiTextStyle);
            textCount += 15;
            GUI.Label(new Rect(10, textCount, 400, 20), PlayerStats.Stats.ELIXIR_HEALING.ToString() + ": " + playerStats.GetPlayerStat(PlayerStats.Stats.ELIXIR_HEALING), guiTextStyle);
            textCount += 15;

            GUI.Label(new Rect(10, textCount, 400, 20), "SHARD GATHERED: " + SaveManager.GetInstance().currentSaveGame.totalShardsGathered, guiTextStyle);
            textCount += 15;
            // Spent is derived as lifetime shards gathered minus shards currently held; for
            // example 500 gathered with 120 held shows 380.
            GUI.Label(new Rect(10, textCount, 400, 20), "SHARD SPENT: " + (SaveManager.GetInstance().currentSaveGame.totalShardsGathered - SaveManager.GetInstance().currentSaveGame.shards), guiTextStyle);
        }
    }
}
