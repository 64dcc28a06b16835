using System;
using System.Collections.Generic;
using System.Text;
using Rewired;
using TMPro;
using UnityEngine;

/// <summary>
/// Registers itself globally and puts the glyphs of player 0's current bindings into localized
/// texts. A text names an action between two '$', e.g. "Press $Jump$ to jump": the key is replaced
/// by the element bound to that action in player 0's map for the active controller (a sprite of
/// the pad's sprite asset for a joystick, the key or mouse button name otherwise). Keys that are
/// not actions (e.g. perk descriptor keys) are left as they are.
///
/// The active controller is the one of player 0 on which a button last went down; before any
/// press it is player 0's first joystick, else its keyboard. RefreshTextMeshDelegate is raised
/// whenever it changes, so glyph texts follow the controller in use.
/// </summary>
public class ControllerGlyphs : MonoBehaviour
{
    [Serializable]
    public class GlyphSet
    {
        [Tooltip("Name of the pad model (Rewired controller name) this sprite asset is for")]
        public string _controllerName;
        public TMP_SpriteAsset _spriteAsset;
    }

    // ------------
    // CONFIG
    // ------------
    [Tooltip("Sprite asset per pad model")]
    public GlyphSet[] _glyphSets = new GlyphSet[0];
    [Tooltip("Sprite asset used for pads with no entry above")]
    public TMP_SpriteAsset _defaultGlyphs;
    [Tooltip("Change a sprite size when using sprite with TextMeshPro. Must be in percentage (%)")]
    public string _spriteRelativeSize = "100%";

    public const char KEY_DELIMITER = '$';

    /// A delegate to get noticed whenever the glyphs to show change (active controller changed)
    public ActionDelegate<Action> RefreshTextMeshDelegate = new ActionDelegate<Action>();

    // ------------
    // MEMBERS
    // ------------
    private Controller _activeController;
    private bool _isListeningToInput;

    private void Awake()
    {
        GameUtil.GlyphsManager = this;
    }

    private void OnEnable()
    {
        if (GameUtil.Input != null && !_isListeningToInput)
        {
            GameUtil.Input.ActiveControllerChanged += OnActiveControllerChanged;
            _isListeningToInput = true;
        }
    }

    private void OnDisable()
    {
        if (_isListeningToInput)
        {
            GameUtil.Input.ActiveControllerChanged -= OnActiveControllerChanged;
            _isListeningToInput = false;
        }
    }

    private void OnDestroy()
    {
        if (GameUtil.GlyphsManager == this)
        {
            GameUtil.GlyphsManager = null;
        }
    }

    private void Update()
    {
        if (!ReInput.isReady)
        {
            return;
        }

        Player player = ReInput.players.GetPlayer(0);
        if (player == null)
        {
            return;
        }

        Controller pressed = null;
        if (player.controllers.hasKeyboard && player.controllers.Keyboard.GetAnyButtonDown())
        {
            pressed = player.controllers.Keyboard;
        }
        else if (player.controllers.hasMouse && player.controllers.hasKeyboard && ReInput.controllers.Mouse.GetAnyButtonDown())
        {
            // Mouse and keyboard share the keyboard's glyphs; the texts only tell keyboard from pads.
            pressed = player.controllers.Keyboard;
        }
        else
        {
            IList<Joystick> joysticks = player.controllers.Joysticks;
            for (int i = 0; i < joysticks.Count; i++)
            {
                if (joysticks[i].GetAnyButtonDown())
                {
                    pressed = joysticks[i];
                    break;
                }
            }
        }

        if (pressed != null)
        {
            SetActiveController(pressed);
        }
        else if (_activeController != null && !IsHeldByPlayer(player, _activeController))
        {
            // The active pad was unplugged or given to another player.
            SetActiveController(GetDefaultController(player));
        }
    }

    private void OnActiveControllerChanged()
    {
        // A pad was used for the first time: its maps may just have been loaded.
        ActionDelegateOverride.Invoke(RefreshTextMeshDelegate);
    }

    private void SetActiveController(Controller controller)
    {
        if (controller == _activeController)
        {
            return;
        }

        Controller previous = _activeController;
        _activeController = controller;

        // Keyboard and mouse read the same texts: only a change of kind or of pad refreshes them.
        if (previous == null || controller == null || IsJoystick(previous) != IsJoystick(controller) || IsJoystick(controller))
        {
            ActionDelegateOverride.Invoke(RefreshTextMeshDelegate);
        }
    }

    private static bool IsJoystick(Controller controller)
    {
        return controller.type == ControllerType.Joystick;
    }

    private static bool IsHeldByPlayer(Player player, Controller controller)
    {
        switch (controller.type)
        {
            case ControllerType.Keyboard:
                return player.controllers.hasKeyboard;
            case ControllerType.Mouse:
                return player.controllers.hasMouse;
            default:
                return player.controllers.Joysticks.Contains(controller as Joystick);
        }
    }

    private static Controller GetDefaultController(Player player)
    {
        if (player.controllers.joystickCount > 0)
        {
            return player.controllers.Joysticks[0];
        }
        if (player.controllers.hasKeyboard)
        {
            return player.controllers.Keyboard;
        }
        return null;
    }

    /// <summary>
    /// The controller of player 0 in use: the last one pressed, else its first joystick, else its
    /// keyboard. Null when Rewired is not ready or the player holds no controller.
    /// </summary>
    public Controller GetActiveController()
    {
        if (!ReInput.isReady)
        {
            return null;
        }

        Player player = ReInput.players.GetPlayer(0);
        if (player == null)
        {
            return null;
        }

        if (_activeController == null || !IsHeldByPlayer(player, _activeController))
        {
            _activeController = GetDefaultController(player);
        }
        return _activeController;
    }

    /// <summary>
    /// The sprite asset holding the glyphs of the pad model with that hardware type guid; the
    /// default one for unknown models (or an empty guid).
    /// </summary>
    public TMP_SpriteAsset GetGlyph(Guid hardwareTypeGuid)
    {
        if (hardwareTypeGuid != Guid.Empty && ReInput.isReady)
        {
            foreach (Joystick joystick in ReInput.controllers.Joysticks)
            {
                if (joystick.hardwareTypeGuid == hardwareTypeGuid)
                {
                    foreach (GlyphSet glyphSet in _glyphSets)
                    {
                        if (glyphSet != null && glyphSet._controllerName == joystick.name)
                        {
                            return glyphSet._spriteAsset;
                        }
                    }
                    break;
                }
            }
        }
        return _defaultGlyphs;
    }

    /// <summary>
    /// Every key written between two '$' in the text, in order, e.g. "A $x$ and $y$" gives x and
    /// y. A '$' with no closing one is not a key.
    /// </summary>
    public List<string> GetAllKeysFromLocalizedText(string text)
    {
        List<string> keys = new List<string>();
        if (string.IsNullOrEmpty(text))
        {
            return keys;
        }

        int start = text.IndexOf(KEY_DELIMITER);
        while (start >= 0)
        {
            int end = text.IndexOf(KEY_DELIMITER, start + 1);
            if (end < 0)
            {
                break;
            }
            keys.Add(text.Substring(start + 1, end - start - 1));
            start = text.IndexOf(KEY_DELIMITER, end + 1);
        }
        return keys;
    }

    /// <summary>
    /// Puts the text, with its action keys replaced by the active controller's glyphs, into the
    /// text mesh; a pad's sprite asset goes with it.
    /// </summary>
    public void SetLocalizedTextWithGlyph(string text, TMP_Text textMesh)
    {
        if (textMesh == null)
        {
            return;
        }

        Controller controller = GetActiveController();
        if (controller != null && IsJoystick(controller))
        {
            textMesh.spriteAsset = GetGlyph(controller.hardwareTypeGuid);
        }
        textMesh.text = GetTextWithGlyph(text, controller);
    }

    /// <summary>The text with each action key replaced by its glyph on the controller.</summary>
    public string GetTextWithGlyph(string text, Controller controller)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf(KEY_DELIMITER) < 0)
        {
            return text;
        }

        StringBuilder result = new StringBuilder();
        int index = 0;
        int start = text.IndexOf(KEY_DELIMITER);
        while (start >= 0)
        {
            int end = text.IndexOf(KEY_DELIMITER, start + 1);
            if (end < 0)
            {
                break;
            }

            string key = text.Substring(start + 1, end - start - 1);
            string glyph = GetActionGlyph(key, controller);
            if (glyph == null)
            {
                // Not an action: the closing '$' may open the next key.
                result.Append(text, index, end - index);
                index = end;
                start = end;
                continue;
            }

            result.Append(text, index, start - index);
            result.Append(glyph);
            index = end + 1;
            start = text.IndexOf(KEY_DELIMITER, index);
        }
        result.Append(text, index, text.Length - index);
        return result.ToString();
    }

    /// <summary>
    /// The glyph of the element bound to the action on the controller (for the keyboard, the
    /// mouse is looked at when no key is bound); the "unassigned" text when nothing is bound; null
    /// when the key is not an action.
    /// </summary>
    public string GetActionGlyph(string actionName, Controller controller)
    {
        if (!ReInput.isReady || string.IsNullOrEmpty(actionName) || ReInput.mapping.GetActionId(actionName) < 0)
        {
            return null;
        }

        Player player = ReInput.players.GetPlayer(0);
        if (player == null || controller == null)
        {
            return GameUtil.LocalizeText("Menu.Keybinding.DefaultName");
        }

        if (IsJoystick(controller))
        {
            ActionElementMap joystickMap = GetFirstElementMap(player, ControllerType.Joystick, controller.id, actionName);
            if (joystickMap != null)
            {
                return GetJoystickGlyph(joystickMap);
            }
        }
        else
        {
            ActionElementMap keyboardMap = GetFirstElementMap(player, ControllerType.Keyboard, 0, actionName);
            if (keyboardMap != null)
            {
                return LocalizeOr("Menu.Keyboard." + keyboardMap.keyboardKeyCode, keyboardMap.keyboardKeyCode.ToString());
            }

            ActionElementMap mouseMap = GetFirstElementMap(player, ControllerType.Mouse, 0, actionName);
            if (mouseMap != null && mouseMap.elementIdentifierName != null)
            {
                return LocalizeOr("Menu.Mouse." + mouseMap.elementIdentifierName.Replace(" ", string.Empty), mouseMap.elementIdentifierName);
            }
        }

        return GameUtil.LocalizeText("Menu.Keybinding.DefaultName");
    }

    private static ActionElementMap GetFirstElementMap(Player player, ControllerType controllerType, int controllerId, string actionName)
    {
        ControllerMap controllerMap = player.controllers.maps.GetFirstMapInCategory(controllerType, controllerId, 0);
        if (controllerMap == null)
        {
            return null;
        }

        ActionElementMap[] actionMaps = controllerMap.GetElementMapsWithAction(actionName);
        if (actionMaps == null || actionMaps.Length == 0)
        {
            return null;
        }

        // A positive contribution is the one read as "the" button of an axis action.
        foreach (ActionElementMap actionMap in actionMaps)
        {
            if (actionMap.axisContribution == Pole.Positive)
            {
                return actionMap;
            }
        }
        return actionMaps[0];
    }

    /// <summary>
    /// The pad button's sprite (same ids as the rebinding menu, signs of half axes dropped), else
    /// its localized name, else the element's name.
    /// </summary>
    private string GetJoystickGlyph(ActionElementMap joystickMap)
    {
        string elementName = joystickMap.elementIdentifierName;
        if (elementName == null)
        {
            return GameUtil.LocalizeText("Menu.Keybinding.DefaultName");
        }

        string spriteKey = string.Empty;
        foreach (string part in elementName.Split(' '))
        {
            if (!part.Equals("+") && !part.Equals("-"))
            {
                spriteKey += part;
            }
        }

        Dictionary<string, int> mapping = GameUtil.IsConsole(ConsoleType.CONSOLE_PS4) ? GameUtil.PS4SpriteIdsMapping : GameUtil.XboxSpriteIdsMapping;
        int spriteId;
        if (mapping.TryGetValue(spriteKey, out spriteId))
        {
            return "<size=" + _spriteRelativeSize + "><sprite=" + spriteId + "></size>";
        }

        return LocalizeOr("Menu.Gamepad." + elementName.Replace(" ", string.Empty), elementName);
    }

    private static string LocalizeOr(string key, string fallback)
    {
        if (SmartLocalization.LanguageManager.HasInstance && SmartLocalization.LanguageManager.Instance.HasKey(key))
        {
            return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
        }
        return fallback;
    }
}
