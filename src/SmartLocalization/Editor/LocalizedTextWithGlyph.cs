/*
 * Keeps a TMP text showing a localized string with controller glyphs, refreshing it whenever
 * language, flags, pause state, level, glyphs or connected controllers change. Start resolves the
 * text component, subscribes to all those sources and sets the first text. _isInitialized then
 * guards OnEnable and OnDestroy. SetLocalizedText picks the key and passes the localized string to
 * the glyphs manager for the active controller type.
 */
using UnityEngine;
using TMPro;
using Rewired;

namespace SmartLocalization.Editor {
  public class LocalizedTextWithGlyph : MonoBehaviour, IFlagListener {
    public string _localizedKey = "INSERT_KEY_HERE";
    public bool _useOptionalKey;
    public string _optionalLocalizedKey = "INSERT_KEY_HERE";
    public string _keyboardLocalizedKey = "INSERT_KEY_HERE";

    protected TMP_Text _textMeshPro;

    /// <summary>
    /// Set only at the end of Start. OnDestroy uses it to remove only handlers that were added, and
    /// OnEnable uses it to avoid refreshing before Start.
    /// </summary>
    bool _isInitialized = false;

    // Use this for initialization
    void Start() {
      _textMeshPro = GetComponent<TMP_Text>();
      LanguageManager languageManager = LanguageManager.Instance;
      SaveManager.GetInstance().currentSaveGame.AddFlagListener(this);
      languageManager.OnChangeLanguage += OnChangeLanguage;
      GameUtil.GlyphsManager.RefreshTextMeshDelegate += OnControllerRefreshed;
      PauseScreen.GetInstance().GameUnPausedDelegate += OnGameUnPaused;
      LevelLoader.GetInstance().LevelChanged += LevelChanged;
      // Controller-connection updates are registered only if Rewired is ready at this point;
      // otherwise this component never receives them.
      if (ReInput.isReady) {
        ReInput.ControllerConnectedEvent += ControllerConnectedEvent;
      }

      OnChangeLanguage(languageManager);
      _isInitialized = true;
    }

    void OnEnable() {
      // On the first enable, OnEnable runs before Start, so this refresh applies only to later
      // re-enables.
      if (_isInitialized) {
        OnChangeLanguage(LanguageManager.Instance);
      }
    }

    void OnDestroy() {
      if (LanguageManager.HasInstance && _isInitialized) {
        LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
      }
      if (PauseScreen.GetInstance() != null && _isInitialized) {
        PauseScreen.GetInstance().GameUnPausedDelegate -= OnGameUnPaused;
      }
      // must check for glyphs manager because game might be closing
      if (GameUtil.GlyphsManager != null && _isInitialized) {
        GameUtil.GlyphsManager.RefreshTextMeshDelegate -= OnControllerRefreshed;
      }
      if (_isInitialized) {
        SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this);
      }
      if (LevelLoader.GetInstance() != null && _isInitialized) {
        LevelLoader.GetInstance().LevelChanged -= LevelChanged;
      }
      // Removal also depends on Rewired being ready at destroy time, matching the condition used
      // in Start.
      if (ReInput.isReady && _isInitialized) {
        ReInput.ControllerConnectedEvent -= ControllerConnectedEvent;
      }
    }

    protected virtual void OnChangeLanguage(LanguageManager languageManager) {
      SetLocalizedText();
    }

    protected virtual void OnGameUnPaused() {
      SetLocalizedText();
    }

    protected virtual void OnControllerRefreshed() {
      SetLocalizedText();
    }

    public void FlagChanged(GameFlag flag, bool hasFlag) {
      SetLocalizedText();
    }

    /// <summary>
    /// Reports false to the flag-listener contract.
    /// </summary>
    public bool IsTemporary() {
      return false;
    }

    void LevelChanged() {
      SetLocalizedText();
    }

    private void ControllerConnectedEvent(ControllerStatusChangedEventArgs obj) {
      SetLocalizedText();
    }

    void SetLocalizedText() {
      try {
        if (_textMeshPro == null) {
          _textMeshPro = GetComponent<TMP_Text>();
        }
        if (_textMeshPro == null) {
          return;
        }

        string key = _localizedKey;
        if (_useOptionalKey) {
          key = _optionalLocalizedKey;
        }

        // An untouched keyboard key falls back to the main key. The field itself is overwritten,
        // so the fallback persists for later calls.
        if (_keyboardLocalizedKey == "INSERT_KEY_HERE") {
          _keyboardLocalizedKey = _localizedKey;
        }
        Controller controller = GameUtil.GlyphsManager.GetActiveController();
        if (controller != null) {
          // Joystick uses the main or optional key and keyboard uses the keyboard key. Any other
          // controller type leaves the text unchanged.
          if (controller.type == ControllerType.Joystick) {
            GameUtil.GlyphsManager.SetLocalizedTextWithGlyph(GameUtil.LocalizeText(key), _textMeshPro);
          } else if (controller.type == ControllerType.Keyboard) {
            GameUtil.GlyphsManager.SetLocalizedTextWithGlyph(GameUtil.LocalizeText(_keyboardLocalizedKey), _textMeshPro);
          }
        } else {
          GameUtil.GlyphsManager.SetLocalizedTextWithGlyph(GameUtil.LocalizeText(key), _textMeshPro);
        }
      } catch {
      }
    }

    public void SetUseOptionalKey(bool value) {
      _useOptionalKey = value;
    }
  }
}
