/*
 * Lets the player rebind one Rewired action for player 0 to a new keyboard key, mouse element or
 * joystick element from a menu button. Activate turns off the UI EventSystem and starts polling;
 * Update then pulses the label, waits a short delay, polls the chosen devices and writes the new
 * element into player 0's controller maps. If the new element is already used by another action,
 * SwapAssignments gives that action the old element instead. _pollState runs through 0 (idle), 1
 * (polling) and 2 (waiting to restore the EventSystem), and each step is timed with
 * Time.realtimeSinceStartup. UpdateText looks up the current binding through the
 * Get*ActionElementMap helpers and localizes it, using a sprite tag for joystick elements.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TMPro;

public class ChangeKeyboardBindingMenuAction : BaseMenuAction
{
    /// <summary>
    /// Only Keyboard, which also covers the mouse, and Joystick are handled; any other value makes
    /// polling end at once with a warning, and the label shows the default name.
    /// </summary>
    public ControllerType _controllerType;
    /// <summary>
    /// Rewired action name used to find this button's element maps; it is also compared literally
    /// with "SmashAttack".
    /// </summary>
    public string _inputType;
    /// <summary>
    /// When set, the lookups return only the map with a positive axis contribution; it is checked
    /// before _isNegativeAxis, so it wins if both are set.
    /// </summary>
    public bool _isPositiveAxis;
    public bool _isNegativeAxis;
    [Tooltip("Change a sprite size when using sprite with TextMeshPro. Must be in percentage (%)")]
    public string _spriteRelativeSize = "100%";
    [Space(6f)]
    public bool _changeSystemPlayerBinding = false;

    private TextMeshProUGUI _uiText;
    private Player _player;

    /// <summary>
    /// 0 = idle, 1 = waiting for or polling input, 2 = binding done and waiting to re-enable the
    /// EventSystem.
    /// </summary>
    private int _pollState;
    /// <summary>
    /// Real time at which polling may begin, 0.15 s after Activate; it also sets the phase of the
    /// label pulse.
    /// </summary>
    private float _pollStartTime;
    /// <summary>
    /// Real time after which state 2 re-enables the EventSystem and returns to idle.
    /// </summary>
    private float _restoreEventSystemTime;


    /// <summary>
    /// Cached in Awake; it is turned off while polling so that menu navigation does not react to
    /// the input being captured.
    /// </summary>
    private EventSystem _eventSystem;

    protected override void Awake()
    {
        base.Awake();

        _uiText = GetComponentInChildren<TextMeshProUGUI>();
        
        // Uses the hardware type GUID of player 0's first joystick, or a default Guid when no
        // joystick is attached, to pick the glyph sprite asset for the label.
        var joystickController = ReInput.players.GetPlayer(0).controllers.joystickCount == 0 ? new System.Guid() : ReInput.players.GetPlayer(0).controllers.Joysticks[0].hardwareTypeGuid;
        _uiText.spriteAsset = GameUtil.GlyphsManager.GetGlyph(joystickController);

        _player = ReInput.players.GetPlayer(0);
        _eventSystem = EventSystem.current;
    }

    void OnEnable()
    {
        // Refreshes the label each time the button is shown, so bindings changed while it was
        // hidden are displayed.
        UpdateText();
    }

    public override void Activate()
    {
        _pollState = 1;
        // At activation the pulse term is PingPong(2 * 0, 1) = 0, so the label starts fully white.
        _pollStartTime = Time.realtimeSinceStartup + 0.15f;

        // Navigation stays off until RestoreEventSystem runs, 0.15 s after the binding finishes.
        _eventSystem.enabled = false;
    }

    private void Update()
    {
        if (_pollState == 1)
        {
            // The pulse goes from white to half-grey and back once per second, e.g. at 0.25 s in,
            // PingPong(0.5, 1) gives a colour halfway between the two.
            _uiText.color = Color.Lerp(Color.white, Color.white * 0.5f, Mathf.PingPong(2f * ((Time.realtimeSinceStartup + 0.15f) - _pollStartTime), 1f));
            // No input is read until the delay has passed.
            if (_pollStartTime < Time.realtimeSinceStartup)
            {
                ActionElementMap actionMap = null;

                // Keyboard and mouse maps are taken from category 0, layout 0 of controller id 0;
                // the joystick map belongs to the last active joystick and stays null if there is
                // none.
                ControllerMap keyboardControllerMap = _player.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, 0);
                ControllerMap mouseControllerMap = _player.controllers.maps.GetFirstMapInCategory(ControllerType.Mouse, 0, 0);

                ControllerMap joystickControllerMap = null;
                Joystick lastActiveJoystick = ReInput.controllers.GetLastActiveController(ControllerType.Joystick) as Joystick;
                if (lastActiveJoystick != null)
                {
                    joystickControllerMap = _player.controllers.maps.GetFirstMapInCategory(ControllerType.Joystick, lastActiveJoystick.id, 0);
                }

                if (_controllerType == ControllerType.Keyboard)
                {
                    var kbActionMap = GetKeyboardActionElementMap();
                    var msActionMap = GetMouseActionElementMap();

                    // For a keyboard button the keyboard binding is edited if it exists; otherwise
                    // the mouse binding is.
                    actionMap = kbActionMap != null ? kbActionMap : msActionMap;
                }
                else if (_controllerType == ControllerType.Joystick)
                {
                    actionMap = GetJoystickActionElementMap();
                }

                // The localized back button ends polling without a change on any frame it is
                // pressed, even if nothing was bound.
                bool isDone = GameUtil.Input.GetButtonDown(GameUtil.GetLocalizedBackButton(), true, true);

                if (actionMap == null)
                {
                    // No element map was found, e.g. no active joystick for a joystick button, so
                    // polling ends straight away.
                    Debug.LogWarning("Keybinding point to unknown action");
                    isDone = true;
                }
                else if (_controllerType == ControllerType.Keyboard)
                {
                    // The poll falls back to the mouse when no key is down, so controllerType
                    // decides which branch handles the result.
                    ControllerPollingInfo pollInfo = PollKeyboardForInput();

                    // IF KEYBOARD
                    if (pollInfo.controllerType == ControllerType.Keyboard)
                    {
                        // cancel
                        if (pollInfo.keyboardKey == KeyCode.Escape)
                        {
                            // Escape cancels without changing any map.
                            isDone = true;
                        }
                        // keep legible binding
                        else if (pollInfo.keyboardKey != KeyCode.None)
                        {
                            // Reusing the found map's elementMapId means ReplaceOrCreateElementMap
                            // overwrites that binding instead of adding a second one.
                            ElementAssignment elementAssignment = new ElementAssignment(pollInfo.keyboardKey, ModifierKeyFlags.None, actionMap.actionId, actionMap.axisContribution);
                            elementAssignment.elementMapId = actionMap.id;
                            // Button element maps are written as FullAxis assignments; all others
                            // are written as KeyboardKey.
                            elementAssignment.type = (actionMap.elementType == ControllerElementType.Button ? ElementAssignmentType.FullAxis : ElementAssignmentType.KeyboardKey);

                            // The key is already bound to another action, so the two bindings are
                            // exchanged instead of overwritten.
                            if (IsAssignmentConflict(elementAssignment, keyboardControllerMap))
                            {
                                SwapAssignments(elementAssignment, actionMap, keyboardControllerMap);
                            }
                            else
                            {
                                keyboardControllerMap.ReplaceOrCreateElementMap(elementAssignment);

                                if (_changeSystemPlayerBinding)
                                {
                                    ReInput.players.GetSystemPlayer().controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, 0).ReplaceOrCreateElementMap(elementAssignment);
                                }

                                // destroy the existing mouse binding for that action
                                mouseControllerMap.DeleteElementMap(actionMap.id);
                            }

                            // Polling ends only after a real key was taken; while no key is down
                            // the loop keeps going.
                            isDone = true;
                        }
                    }
                    else if (pollInfo.controllerType == ControllerType.Mouse)
                    {
                        // Mouse results with elementIdentifierId of 0 or 1 are ignored, so polling
                        // continues until another element is used.
                        if (pollInfo.success && pollInfo.elementIdentifierId > 1)
                        {
                            ElementAssignment elementAssignment;
                            if (pollInfo.elementType == ControllerElementType.Axis)
                            {
                                // For an axis, the pole that was moved becomes the axis range of
                                // the binding.
                                elementAssignment = new ElementAssignment(pollInfo.elementIdentifierId, (pollInfo.axisPole == Pole.Negative ? AxisRange.Negative : AxisRange.Positive), actionMap.actionId, actionMap.axisContribution);
                            }
                            else
                            {
                                elementAssignment = new ElementAssignment(pollInfo.elementIdentifierId, actionMap.actionId, actionMap.axisContribution);
                            }
                            elementAssignment.elementMapId = actionMap.id;
                            elementAssignment.type = (actionMap.elementType == ControllerElementType.Button ? ElementAssignmentType.FullAxis : ElementAssignmentType.KeyboardKey);

                            // For actions that IsMenuAction reports, a mouse result ends polling
                            // but changes no map.
                            if (!IsMenuAction(actionMap))
                            {
                                if (IsAssignmentConflict(elementAssignment, mouseControllerMap))
                                {
                                    SwapAssignments(elementAssignment, actionMap, mouseControllerMap);
                                }
                                else
                                {
                                    // destroy the existing kb binding for that action
                                    mouseControllerMap.ReplaceOrCreateElementMap(elementAssignment);
                                    keyboardControllerMap.DeleteElementMap(actionMap.id);
                                }
                            }

                            isDone = true;
                        }
                    }
                }
                else if (_controllerType == ControllerType.Joystick)
                {
                    ControllerPollingInfo joystickPollInfo = PollJoystickForInput();
                    // Polling keeps going each frame until the joystick poll succeeds.
                    if (joystickPollInfo.success)
                    {
                        ElementAssignment joystickElementAssignment;
                        if (joystickPollInfo.elementType == ControllerElementType.Axis)
                        {
                            joystickElementAssignment = new ElementAssignment(joystickPollInfo.elementIdentifierId, (joystickPollInfo.axisPole == Pole.Negative ? AxisRange.Negative : AxisRange.Positive), actionMap.actionId, actionMap.axisContribution);
                        }
                        else
                        {
                            joystickElementAssignment = new ElementAssignment(joystickPollInfo.elementIdentifierId, actionMap.actionId, actionMap.axisContribution);
                        }
                        // Unlike the keyboard and mouse branches, no assignment type is set here.
                        joystickElementAssignment.elementMapId = actionMap.id;

                        if (IsAssignmentConflict(joystickElementAssignment, joystickControllerMap))
                        {
                            SwapAssignments(joystickElementAssignment, actionMap, joystickControllerMap);
                        }
                        else
                        {
                            joystickControllerMap.ReplaceOrCreateElementMap(joystickElementAssignment);

                            // One joystick can be bind 2 action maps grab/smash the same stick..
                            if (_inputType == "SmashAttack") // this is the second joystick that might bind to the same joystick from Grab
                            {
                                // need to delete any other smash because we use the same joystick on 2 different actions
                                joystickControllerMap.DeleteElementMapsWithAction("SmashAttackController");
                            }
                        }

                        isDone = true;
                    }
                }

                if (isDone)
                {
                    // Once done, the label is reset to white and refreshed, and the EventSystem
                    // comes back 0.15 s later.
                    _pollState = 2;
                    _restoreEventSystemTime = Time.realtimeSinceStartup + 0.15f;
                    _uiText.color = Color.white;

                    UpdateText();
                }
            }
        }
        else if (_pollState == 2 && Time.realtimeSinceStartup > _restoreEventSystemTime)
        {
            // Turning navigation back on also reselects this button.
            RestoreEventSystem();
            _pollState = 0;
        }
    }

    /// <summary>
    /// Asks the given map whether the assignment would collide with an existing element map.
    /// </summary>
    private bool IsAssignmentConflict(ElementAssignment assignment, ControllerMap map)
    {
        ElementAssignmentConflictCheck check = assignment.ToElementAssignmentConflictCheck();
        return map.DoesElementAssignmentConflict(check);
    }

    /// <summary>
    /// Writes newAssignment into conflictMap and, where the active and conflicting actions are both
    /// menu actions or both non-menu actions, gives the conflicting action the element the active
    /// action had. Afterwards it clears the active action's binding on the other keyboard or mouse
    /// map and refreshes every rebind label.
    /// </summary>
    private void SwapAssignments(ElementAssignment newAssignment, ActionElementMap activeActionMap, ControllerMap conflictMap)
    {
        // To swap we need to get the Actions that conflict with each other.
        // if we are in the pause menu, we do not want to mingle between pause actions and gameplay actions.
        ElementAssignmentConflictCheck check = newAssignment.ToElementAssignmentConflictCheck();
        // The sequence is enumerated several times (Count, ElementAt, foreach); if it is empty
        // nothing happens at all.
        IEnumerable<ElementAssignmentConflictInfo> enumerableConfList = conflictMap.ElementAssignmentConflicts(check);

        if (enumerableConfList.Count() > 0)
        {
            // Defaults to the first conflict, then takes the first one in the same group as the
            // active action; e.g. for a non-menu action with conflicts on ids 3 and 7, id 7 is
            // chosen.
            ElementAssignmentConflictInfo conflictOfAction = enumerableConfList.ElementAt(0);

            foreach (var conflictAct in enumerableConfList)
            {
                if (IsMenuAction(activeActionMap))
                {
                    if (IsMenuAction(conflictAct.actionId))
                    {
                        conflictOfAction = conflictAct;
                        break;
                    }
                }
                else
                {
                    if (!IsMenuAction(conflictAct.actionId))
                    {
                        conflictOfAction = conflictAct;
                        break;
                    }
                }
            }

            // we can do a "swap"... ASSUMPTIONS - Gameplay Actions won't share the same binding from joystick and keyboard/mouse, AND menu actions share the same binding from keyboard and joystick as the gameplay actions (its eitheror)
            var conflictMaps = conflictMap.GetButtonMapsWithAction(conflictOfAction.actionId);
            ActionElementMap conflictingMapToSwap = null;
            foreach (var conflictMapping in conflictMaps)
            {
                if (conflictOfAction.elementMapId == conflictMapping.id)
                {
                    conflictingMapToSwap = conflictMapping;
                    break;
                }
            }

            // Stays a default assignment if no branch below matches the controller type.
            ElementAssignment swapAssignment = new ElementAssignment();
            // The old element is given back in the map the active action was bound in.
            ControllerMap swapMap = activeActionMap.controllerMap != null ? activeActionMap.controllerMap : conflictMap;

            if (conflictingMapToSwap != null)
            {
                if (swapMap.controllerType == ControllerType.Keyboard)
                {
                    // The conflicting action receives the active action's old key, with its own
                    // axis contribution and element map id.
                    swapAssignment = new ElementAssignment(activeActionMap.keyCode, ModifierKeyFlags.None, conflictOfAction.actionId, conflictingMapToSwap.axisContribution);
                    swapAssignment.elementMapId = conflictOfAction.elementMapId;
                    swapAssignment.type = activeActionMap.elementType == ControllerElementType.Button ? ElementAssignmentType.FullAxis : ElementAssignmentType.KeyboardKey;
                }
                else if (swapMap.controllerType == ControllerType.Mouse)
                {
                    if (activeActionMap.elementType == ControllerElementType.Axis)
                    {
                        // For a mouse axis the conflicting map's own axis range is kept.
                        swapAssignment = new ElementAssignment(activeActionMap.elementIdentifierId, conflictingMapToSwap.axisRange, conflictOfAction.actionId, conflictingMapToSwap.axisContribution);
                    }
                    else
                    {
                        swapAssignment = new ElementAssignment(activeActionMap.elementIdentifierId, conflictOfAction.actionId, conflictingMapToSwap.axisContribution);
                    }
                    swapAssignment.elementMapId = conflictOfAction.elementMapId;
                    swapAssignment.type = activeActionMap.elementType == ControllerElementType.Button ? ElementAssignmentType.FullAxis : ElementAssignmentType.KeyboardKey;
                }
                else if (conflictMap.controllerType == ControllerType.Joystick)
                {
                    if (activeActionMap.elementType == ControllerElementType.Axis)
                    {
                        // Same as the mouse case: old element id and the conflicting map's axis
                        // range.
                        swapAssignment = new ElementAssignment(activeActionMap.elementIdentifierId, conflictingMapToSwap.axisRange, conflictOfAction.actionId, conflictingMapToSwap.axisContribution);
                    }
                    else
                    {
                        swapAssignment = new ElementAssignment(activeActionMap.elementIdentifierId, conflictOfAction.actionId, conflictingMapToSwap.axisContribution);
                    }
                    swapAssignment.elementMapId = conflictOfAction.elementMapId;
                }

                // && binds tighter than ||, so this allows two menu actions when swapMap is not
                // the mouse map, or two non-menu actions; any mixed pair leaves the conflicting
                // binding as it is.
                if (IsMenuAction(activeActionMap) && IsMenuAction(conflictingMapToSwap) && swapMap.controllerType != ControllerType.Mouse || (!IsMenuAction(activeActionMap) && !IsMenuAction(conflictingMapToSwap)))
                {
                    if (swapMap.controllerType != conflictMap.controllerType)
                    {
                        // The conflicting action's entry is about to be recreated in a map of
                        // another type, so its old entry is removed here first or it would stay
                        // bound in both.
                        conflictMap.DeleteElementMap(conflictOfAction.elementMapId);
                    }
                    swapMap.ReplaceOrCreateElementMap(swapAssignment);
                    if (_changeSystemPlayerBinding && swapMap.controllerType == ControllerType.Keyboard)
                    {
                        // Keeps the system player's keyboard map in step with the swapped binding.
                        ReInput.players.GetSystemPlayer().controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, 0).ReplaceOrCreateElementMap(swapAssignment);
                    }
                }
            }

            newAssignment.axisContribution = activeActionMap.axisContribution; // prevent bugs with primary, secondary, and keep the secondary behaviour instead of primary on the active action.
            // The new element goes into the map where the conflict was found, replacing the active
            // action's entry through its elementMapId.
            conflictMap.ReplaceOrCreateElementMap(newAssignment);
            if (_changeSystemPlayerBinding && conflictMap.controllerType == ControllerType.Keyboard)
            {
                ReInput.players.GetSystemPlayer().controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, 0).ReplaceOrCreateElementMap(newAssignment);
            }

            // A bit of code to specifically override the SmashAttack for the grab attack when mapping a new key...
            if (conflictMap.controllerType == ControllerType.Joystick && _inputType == "SmashAttack")
            {
                // need to delete any other smash because we use the same joystick on 2 different actions
                conflictMap.DeleteElementMapsWithAction("SmashAttackController");
            }

            if (conflictMap.controllerType == ControllerType.Keyboard)
            {
                // A keyboard binding replaces any mouse binding with the same element map id, and
                // the mouse branch below does the reverse.
                _player.controllers.maps.GetFirstMapInCategory(ControllerType.Mouse, 0, 0).DeleteElementMap(activeActionMap.id);
            }
            else if (conflictMap.controllerType == ControllerType.Mouse)
            {
                _player.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, 0).DeleteElementMap(activeActionMap.id);
            }
            // A swap changes the label of another button too, so every rebind button is refreshed.
            UpdateAllBindingTexts();
        }
    }

    private bool IsMenuAction(ActionElementMap actionMap)
    {
        // Fixed action ids treated as menu actions; this set must match the int overload below.
        return actionMap.actionId == 1 || actionMap.actionId == 3 || actionMap.actionId == 11 || actionMap.actionId == 12 ? true : false;
    }

    private bool IsMenuAction(int id)
    {
        return id == 1 || id == 3 || id == 11 || id == 12 ? true : false;
    }

    private void RestoreEventSystem()
    {
        _eventSystem.enabled = true;
        // Navigation resumes on this button.
        _eventSystem.SetSelectedGameObject(gameObject);
    }

    /// <summary>
    /// FindGameObjectsWithTag returns only active objects; inactive rebind buttons update through
    /// OnEnable when they are shown again.
    /// </summary>
    public static void UpdateAllBindingTexts()
    {
        GameObject[] bindingButtons = GameObject.FindGameObjectsWithTag("RebindingButton");
        foreach (GameObject buttonObj in bindingButtons)
        {
            ChangeKeyboardBindingMenuAction kbBindingAction = buttonObj.GetComponent<ChangeKeyboardBindingMenuAction>();
            if (kbBindingAction != null)
            {
                // Tagged objects without this component are skipped.
                kbBindingAction.UpdateText();
            }
        }
    }

    /// <summary>
    /// Builds a localization key from the current binding. If LocalizeText returns that key
    /// unchanged, it is treated as having no entry and the fallback text is localized instead. E.g.
    /// a keyboard binding of Space gives "Menu.Keyboard.Space", with "Space" as the fallback.
    /// </summary>
    public void UpdateText()
    {
        if (_uiText == null)
        {
            // Nothing is shown when no child TextMeshProUGUI was found.
            return;
        }

        string resultLocalization = string.Empty;
        string defaultLocalization = "Menu.Keybinding.DefaultName";

        if (_controllerType == ControllerType.Keyboard)
        {
            var msActionMap = GetMouseActionElementMap();
            if (msActionMap != null)
            {
                // Spaces are removed from the element name, e.g. "Right Button" becomes
                // "Menu.Mouse.RightButton".
                resultLocalization = "Menu.Mouse." + msActionMap.elementIdentifierName.Replace(" ", string.Empty);
                defaultLocalization = msActionMap.elementIdentifierName;
            }

            var kbActionMap = GetKeyboardActionElementMap();
            // The keyboard lookup runs after the mouse lookup, so a keyboard binding overrides a
            // mouse one in the label.
            if (kbActionMap != null)
            {
                resultLocalization = "Menu.Keyboard." + kbActionMap.keyboardKeyCode;
                defaultLocalization = kbActionMap.keyboardKeyCode.ToString();
            }
        }
        else if (_controllerType == ControllerType.Joystick)
        {
            var joystickActionMap = GetJoystickActionElementMap();

            if (joystickActionMap != null)
            {
                if (joystickActionMap.elementIdentifierName != null)
                {
                    resultLocalization = "Menu.Gamepad." + joystickActionMap.elementIdentifierName.Replace(" ", string.Empty);
                    // The fallback becomes a sprite tag, or an empty string when no sprite id
                    // matches.
                    defaultLocalization = CheckForJoystickSprite(joystickActionMap);
                }
                
                if (defaultLocalization == string.Empty)
                {
                    // With no sprite, the plain element name is shown, or the default name when
                    // the element has no name.
                    defaultLocalization = joystickActionMap.elementIdentifierName == null ? "Menu.Keybinding.DefaultName" : joystickActionMap.elementIdentifierName;
                }
            }
        }

        string result = GameUtil.LocalizeText(resultLocalization);
        // A missing key falls back to the default text; an empty resultLocalization, such as an
        // unbound keyboard action, also ends up on the default name.
        _uiText.text = result != resultLocalization ? result : GameUtil.LocalizeText(defaultLocalization);
    }

    /// <summary>
    /// Splits the element name on spaces, drops lone "+" and "-" tokens and joins the rest, e.g.
    /// "Left Stick X +" becomes "LeftStickX". It then looks that name up in one of two GameUtil
    /// sprite-id mappings, chosen by a console check, and returns
    /// "&lt;size=...&gt;&lt;sprite=N&gt;&lt;/size&gt;", or an empty string if there is no match.
    /// </summary>
    private string CheckForJoystickSprite(ActionElementMap joystickAction)
    {
        int key = 0;
        string result = string.Empty;

        string toFindSprite = joystickAction.elementIdentifierName;
        string[] texts = toFindSprite.Split(' ');
        toFindSprite = string.Empty;
        foreach (var text in texts)
        {
            if (!text.Equals("+") && !text.Equals("-"))
            {
                toFindSprite += text;
            }
        }

        // Logs the lookup key on every call.
        Debug.Log("Key for " + _inputType + ": " + toFindSprite);

        if (GameUtil.IsConsole(ConsoleType.CONSOLE_PS4))
        {
            if (GameUtil.PS4SpriteIdsMapping.ContainsKey(toFindSprite))
            {
                GameUtil.PS4SpriteIdsMapping.TryGetValue(toFindSprite, out key);
                result = "<size="+ _spriteRelativeSize + "><sprite=" + key + "></size>";
            }
        }
        else
        {
            if (GameUtil.XboxSpriteIdsMapping.ContainsKey(toFindSprite))
            {
                GameUtil.XboxSpriteIdsMapping.TryGetValue(toFindSprite, out key);
                result = "<size=" + _spriteRelativeSize + "><sprite=" + key + "></size>";
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first element map for _inputType in player 0's first mouse map. In positive or
    /// negative axis mode, only a map with that axis contribution qualifies, and the method returns
    /// null rather than falling back to the first map.
    /// </summary>
    private ActionElementMap GetMouseActionElementMap()
    {
        ControllerMap controllerMap = _player.controllers.maps.GetFirstMapInCategory(ControllerType.Mouse, 0, 0);

        if (controllerMap != null)
        {
            var actionMaps = controllerMap.GetElementMapsWithAction(_inputType);
            if (actionMaps != null && actionMaps.Length > 0)
            {
                if (_isPositiveAxis)
                {
                    var actionPositiveMap = actionMaps.FirstOrDefault(p => p.axisContribution == Pole.Positive);
                    if (actionPositiveMap != null)
                    {
                        return actionPositiveMap;
                    }
                }
                else if (_isNegativeAxis)
                {
                    var actionNegativeMap = actionMaps.FirstOrDefault(p => p.axisContribution == Pole.Negative);
                    if (actionNegativeMap != null)
                    {
                        return actionNegativeMap;
                    }
                }
                else
                {
                    return actionMaps[0];
                }
            }
        }

        return null;
    }

    private ActionElementMap GetKeyboardActionElementMap()
    {
        ControllerMap controllerMap = _player.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, 0);

        if (controllerMap != null)
        {
            // Unlike the mouse lookup, only button maps are considered here; the filtering is the
            // same.
            var actionMaps = controllerMap.GetButtonMapsWithAction(_inputType);
            if (actionMaps != null && actionMaps.Length > 0)
            {
                if (_isPositiveAxis)
                {
                    var actionPositiveMap = actionMaps.FirstOrDefault(p => p.axisContribution == Pole.Positive);
                    if (actionPositiveMap != null)
                    {
                        return actionPositiveMap;
                    }
                }
                else if (_isNegativeAxis)
                {
                    var actionNegativeMap = actionMaps.FirstOrDefault(p => p.axisContribution == Pole.Negative);
                    if (actionNegativeMap != null)
                    {
                        return actionNegativeMap;
                    }
                }
                else
                {
                    return actionMaps[0];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Looks up the binding on the last active joystick, and returns null when no joystick has been
    /// active.
    /// </summary>
    private ActionElementMap GetJoystickActionElementMap()
    {
        ControllerMap controllerMap = null;
        Joystick lastActiveJoystick = ReInput.controllers.GetLastActiveController(ControllerType.Joystick) as Joystick;
        if (lastActiveJoystick != null)
        {
            controllerMap = _player.controllers.maps.GetFirstMapInCategory(ControllerType.Joystick, lastActiveJoystick.id, 0);
        }
        
        if (controllerMap != null)
        {
            var actionMaps = controllerMap.GetElementMapsWithAction(_inputType);

            if (actionMaps != null && actionMaps.Length > 0)
            {
                if (_isPositiveAxis)
                {
                    // Axis modes also require elementIdentifierId above 3, the same cutoff that
                    // PollJoystickForInput uses.
                    var actionPositiveMap = actionMaps.FirstOrDefault(p => p.axisContribution == Pole.Positive && p.elementIdentifierId > 3);
                    if (actionPositiveMap != null)
                    {
                        return actionPositiveMap;
                    }
                }
                else if (_isNegativeAxis)
                {
                    var actionNegativeMap = actionMaps.FirstOrDefault(p => p.axisContribution == Pole.Negative && p.elementIdentifierId > 3);
                    if (actionNegativeMap != null)
                    {
                        return actionNegativeMap;
                    }
                }
                else
                {
                    return actionMaps[0];
                }
            }
            else
            {
                // When the action has no joystick binding, it returns a new Button
                // ActionElementMap for the action's id, with the map's current element count as
                // the last argument, so Update still has a map to rebind.
                return new ActionElementMap(ReInput.mapping.GetActionId(_inputType), ControllerElementType.Button, controllerMap.elementMapCount);
            }
        }

        return null;
    }

    /// <summary>
    /// Keeps the first key reported by PollForAllKeys, skipping AltGr. If no key is down, it tries
    /// the first mouse element down and then the first mouse button down; if all fail, the result
    /// is a default one with success false.
    /// </summary>
    private ControllerPollingInfo PollKeyboardForInput()
    {
        ControllerPollingInfo controllerPollInfo = new ControllerPollingInfo();

        foreach (ControllerPollingInfo pollInfo in (ReInput.controllers.Keyboard.PollForAllKeys()))
        {
            KeyCode tempKeyCode = pollInfo.keyboardKey;
            if (tempKeyCode == KeyCode.AltGr) // to disable the modifier keys
            {
                continue;
            }

            //controllerPollInfo.keyboardKey must be equals because it verifies a condition from last loop
            if (controllerPollInfo.keyboardKey != KeyCode.None)
            {
                continue;
            }

            controllerPollInfo = pollInfo;
        }

        if (!controllerPollInfo.success)
        {
            // Reached only when the keyboard poll found nothing.
            controllerPollInfo = ReInput.controllers.Mouse.PollForFirstElementDown();
        }

        if (!controllerPollInfo.success)
        {
            controllerPollInfo = ReInput.controllers.Mouse.PollForFirstButtonDown();
        }


        return controllerPollInfo;
    }

    /// <summary>
    /// Returns the last element reported by the last active joystick whose elementIdentifierId is
    /// above 3. Otherwise, including when no joystick is active, it returns a default result with
    /// success false.
    /// </summary>
    private ControllerPollingInfo PollJoystickForInput()
    {
        ControllerPollingInfo controllerInfo = new ControllerPollingInfo();
        Joystick lastActiveJoystick = ReInput.controllers.GetLastActiveController(ControllerType.Joystick) as Joystick;
        if (lastActiveJoystick != null)
        {
            IEnumerable<ControllerPollingInfo> iPollAll = lastActiveJoystick.PollForAllElements();
            // Count() runs the poll sequence once more before the foreach does.
            if (iPollAll.Count() > 0)
            {
                foreach (var pollInfo in iPollAll)
                {
                    //NOTHING CHANGES IF AXIS IS POSITIVE OR NEGATIVE HERE.... YOU NEED TO COALESCE THE POSITIVE AND NEGATIVE FOR A JOYSTICK

                    if (pollInfo.elementIdentifierId > 3) // to disable the first-party-remap on all keyboard binding for joystick
                    {
                        controllerInfo = pollInfo;
                    }
                }
            }
        }
        return controllerInfo;
    }
}
