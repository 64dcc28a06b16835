/*
 * Keeps one persistent pause overlay that LateUpdate drives from the "Pause" button: outside the
 * "StartMenu" level a press pauses, and while the pause menu is showing a Pause or localized back
 * press resumes. PauseGame and ResumeGame switch the overlay, game input, in-game controls, a zero
 * time modifier, global audio pause and the cursor together. They also fire GamePauseDelegate or
 * GameUnPausedDelegate so other objects can react. _hasLockedInput records whether pausing was
 * what disabled input, so resuming re-enables it only in that case. Other scripts reach the screen
 * through GetInstance, for example to request a video or open the credits.
 */
using System;
using UnityEngine;
using Rewired.Integration.UnityUI;

public class PauseScreen : MonoBehaviour
{
    public GameObject _screen;
    public GameObject _pauseMenu;
    public GameObject _mainMenu;
    public GameObject _credits;
    public GameObject _firstScreen;
    public GameObject _consoleSetup;
    [HideInInspector]
    public GameObject _lastSelectedGameObject;
    public RewiredStandaloneInputModule _inputModule;
    
    private bool _isPaused = false;
    private bool _hasLockedInput = false;
    private bool _isShowingPauseMenu = false;
    private AudioManager _audioManager;
    private tk2dCamera _uiCamera;

    /// <summary>
    /// The first instance to run Awake; kept across scene loads.
    /// </summary>
    private static PauseScreen _instance;

    public ActionDelegate<Action> GamePauseDelegate = new ActionDelegate<Action>();
    public ActionDelegate<Action> GameUnPausedDelegate = new ActionDelegate<Action>();
    public ActionDelegate<Action<string>> VideoRequest = new ActionDelegate<Action<string>>();

    public static PauseScreen GetInstance()
    {
        return _instance;
    }
    
    private void Awake()
    {
        // A later duplicate is destroyed at once, so only the first instance survives scene
        // changes.
        if (_instance != this && _instance != null)
        {
            GameObject.DestroyImmediate(gameObject);
        }
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        _audioManager = GetComponentInChildren<AudioManager>();

        // On consoles the UI input module ignores the mouse, so menus are driven by controller
        // navigation only.
        if (GameUtil.IsConsole(ConsoleType.CONSOLE_ANY) || GameUtil.IsConsole(ConsoleType.CONSOLE_WSA_PC))
        {
            _inputModule.allowMouseInput = false;
            _inputModule.allowMouseInputIfTouchSupported = false;
        }

        _uiCamera = GameUtil.UICamera.GetComponent<tk2dCamera>();
    }

    private void LateUpdate()
    {
        // PauseGame disables game input, so this branch cannot fire again until input is restored.
        if (!_isPaused && GameUtil.Input.enabled)
        {
            if (Rewired.ReInput.players.GetSystemPlayer().GetButtonDown("Pause") ||
                GameUtil.Input.GetButtonDown("Pause"))
            {
                // The pause press is ignored while credits are open.
                if (!_credits.activeSelf)
                {
                    // A null current level counts as "not the start menu", so pausing is still
                    // allowed before any level is set.
                    if (LevelLoader.GetInstance().CurrentLevel == null || LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu")
                    {
                        PauseGame();
                        _audioManager.PlaySound("ActionSound");
                    }
                }
            }
        }
        else if (_isPaused && _isShowingPauseMenu && !_credits.activeSelf)
        {
            if (LevelLoader.GetInstance().CurrentLevel == null || LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu")
            {
                if (Rewired.ReInput.players.GetSystemPlayer().GetButtonDown("Pause") || Rewired.ReInput.players.GetSystemPlayer().GetButtonDown(GameUtil.GetLocalizedBackButton()) ||
                    GameUtil.Input.GetButtonDown("Pause", true, true) || GameUtil.Input.GetButtonDown(GameUtil.GetLocalizedBackButton(), true, true))
                {
                    ResumeGame();
                    _audioManager.PlaySound("BackSound");
                }
            }
        }

        // Scale is the inverse of the UI camera zoom, so the overlay keeps the same on-screen
        // size; a zoom factor of 2 gives a scale of 0.5.
        transform.localScale = Vector3.one / _uiCamera.ZoomFactor;
		_isShowingPauseMenu = _pauseMenu.gameObject.activeInHierarchy;
    }
    
    /// <summary>
    /// Passing false keeps game time running; ShowCredits pauses this way.
    /// </summary>
    public void PauseGame(bool pauseTime = true)
    {
        GameUtil.Input.SetCursorActive(true);
        Cursor.visible = GameUtil.Input.GetCursorActive();

        _screen.SetActive(true);
        // The lock is recorded only if input was enabled at this point, so ResumeGame never
        // re-enables input that something else had switched off.
        if (GameUtil.Input.enabled)
        {
            GameUtil.Input.enabled = false;
            _hasLockedInput = true;
        }
        if (!GameUtil.Input.GetInGameControlsDisable())
        {
            GameUtil.Input.SetInGameControlsDisable(true);
        }

        if (pauseTime)
        {
            // A zero time modifier freezes time; ResumeGame removes it with
            // RemoveTimeModifiers(0.0f).
            GameUtil.AddTimeModifier(0.0f);
        }

        ActionDelegateOverride.Invoke(GamePauseDelegate);

        AudioListener.pause = true;
        _isPaused = true;
    }
    
    public void ResumeGame()
    {
        _screen.SetActive(false);

        if (_hasLockedInput)
        {
            Invoke("RestoreInput", 0.1f); // This is REQUIRED for console. Input will not work on finger up otherwise
            _hasLockedInput = false;
        }
        
        // In-game controls are re-enabled unconditionally, even if they were already disabled
        // before the pause.
        GameUtil.Input.SetInGameControlsDisable(false);
        GameUtil.RemoveTimeModifiers(0.0f);

        AudioListener.pause = false;
        
        ActionDelegateOverride.Invoke(GameUnPausedDelegate);
        _isPaused = false;
        
        Cursor.visible = false;
        GameUtil.Input.SetCursorActive(false);
    }

    public void RequestVideo(string videoName)
    {
        ActionDelegateOverride.Invoke(VideoRequest, videoName);
    }

	private void RestoreInput()
	{
		GameUtil.Input.enabled = true;
	}

    public bool isGamePaused
    {
        get { return _isPaused; }
    }

    public void ShowCredits()
    {
        // Time keeps running and input is locked as in any pause; LateUpdate then ignores the
        // pause button while _credits is active.
        PauseGame(false);
        _screen.SetActive(true);
        _firstScreen.SetActive(false);
        _credits.SetActive(true);
    }

    public void ResetConsoleSetup()
    {
        _consoleSetup.SetActive(false);
        _consoleSetup.SetActive(true);
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsTemporary()
    {
        return false;
    }
}
