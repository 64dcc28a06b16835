/*
 * Decides which Rewired player owns each joystick, the keyboard and the mouse, and keeps that
 * choice across sessions through SaveManager's saved bindings. Once Rewired is ready, Start hooks
 * the disconnect and last-active-joystick events and runs a full reassignment. After that, each
 * joystick used for the first time triggers an incremental assignment of just that device. Both
 * paths go through AutoAssignJoysticks, guarded by _isAssigning, and end by saving the current
 * bindings and reapplying the joystick mapping. A separate per-player table of ControllerType
 * choices, with an icon per type and a validity check, serves menus and never changes Rewired
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class ControllersManager : MonoBehaviour
{
    public enum ControllerType
    {
        KEYBOARD,
        JOYSTICK,
        KEYBOARD_JOYSTICK,
        NONE,
        COUNT
    }

    public Sprite _keyboardImage;
    public Sprite _joystickImage;
    public Sprite _keyboardJoystickImage;
    public Sprite _noneImage;

    /// <summary>
    /// Filled in Awake from the four sprite fields; the indexer throws for a type with no entry,
    /// such as COUNT.
    /// </summary>
    public Dictionary<ControllerType, Sprite> _controllerIcons = new Dictionary<ControllerType, Sprite>();
    public ActionDelegate<System.Action> AssignationChanged = new ActionDelegate<System.Action>();
    /// <summary>
    /// Menu-side choice per player id, written only by TemporaryAssignToPlayer; it is independent
    /// of the controllers Rewired actually has assigned.
    /// </summary>
    private Dictionary<int, ControllerType> _temporaryAssignation = new Dictionary<int, ControllerType>();
    /// <summary>
    /// Joysticks that have reported input at least once; GetUnassignedJoysticks ignores every
    /// joystick not in this set.
    /// </summary>
    private HashSet<Joystick> _activeJoysticks = new HashSet<Joystick>();

    /// <summary>
    /// Set while a reassignment runs so a nested request, for example from an input event fired
    /// during assignment, is dropped instead of re-entering.
    /// </summary>
    private bool _isAssigning = false;

    private void Awake()
    {
        GameUtil.ControllersManager = this;
        _controllerIcons.Add(ControllerType.KEYBOARD, _keyboardImage);
        _controllerIcons.Add(ControllerType.JOYSTICK, _joystickImage);
        _controllerIcons.Add(ControllerType.KEYBOARD_JOYSTICK, _keyboardJoystickImage);
        _controllerIcons.Add(ControllerType.NONE, _noneImage);
    }

    // Use this for initialization
    private void Start()
    {
        // Rewired may not be initialised yet, so Start re-invokes itself every half second until
        // it is.
        if (ReInput.isReady)
        {
            ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
            ReInput.ControllerPreDisconnectEvent += ReInput_ControllerDisconnectedEvent;
            ReInput.controllers.AddLastActiveControllerChangedDelegate(ReInput_LastActiveControllerChanged, Rewired.ControllerType.Joystick);
            AutoAssignJoysticksToPlayer();

            // Runs after the auto-assignment, so on consoles player 0 ends up without keyboard or
            // mouse even when saved bindings restored them.
            if (GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
            {
                ReInput.players.GetPlayer(0).controllers.RemoveController(Rewired.ControllerType.Keyboard, 0);
                ReInput.players.GetPlayer(0).controllers.RemoveController(Rewired.ControllerType.Mouse, 0);
            }
        }
        else
        {
            this.Invoke("Start", 0.5f);
        }
    }

    private void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
        ReInput.ControllerPreDisconnectEvent -= ReInput_ControllerDisconnectedEvent;
        ReInput.controllers.RemoveLastActiveControllerChangedDelegate(ReInput_LastActiveControllerChanged, Rewired.ControllerType.Joystick);
    }

    private void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
    {
        return;
    }

    /// <summary>
    /// Detaches the device from every player, then forgets that it was active, so it has to be used
    /// again after reconnecting before it is auto-assigned.
    /// </summary>
    private void ReInput_ControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj)
    {
        Joystick disconnected = ReInput.controllers.GetJoystick(obj.controllerId);
        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            ReInput.players.Players[i].controllers.RemoveController(obj.controllerType, obj.controllerId);
        }
        _activeJoysticks.Remove(disconnected);
    }

    /// <summary>
    /// Registered for joysticks only, so the cast yields the joystick. Only its first activity
    /// counts: it joins the active set and is assigned on its own, without clearing other players.
    /// </summary>
    private void ReInput_LastActiveControllerChanged(Controller controller)
    {
        Joystick joystick = controller as Joystick;
        if (!_activeJoysticks.Contains(joystick))
        {
            _activeJoysticks.Add(joystick);
            if (GameUtil.Input != null)
            {
                GameUtil.Input.NotifyActiveControllerChanged();
            }
            AutoAssignJoysticksToPlayer(false, joystick);
        }
    }

    /// <summary>
    /// The forceApplet argument is not read. _isAssigning is cleared at the end of
    /// AutoAssignJoysticks, which runs synchronously.
    /// </summary>
    public void AutoAssignJoysticksToPlayer(bool forceApplet = false, Joystick newJoystick = null)
    {
        if (!_isAssigning)
        {
            _isAssigning = true;
            AutoAssignJoysticks(ReInput.controllers.joystickCount, newJoystick);
        }
    }

    private IEnumerator DelayedAutoAssignJoysticks(int numPlayers)
    {
        yield return 0;
        AssignJoystickLogic(numPlayers);
        _isAssigning = false;
	}

    /// <summary>
    /// Gives joystick i to player i, so numPlayers must not exceed either the joystick count or the
    /// player count, or the index lookups fail.
    /// </summary>
    private void AssignJoystickLogic(int numPlayers)
    {
        for (int i = 0; i < numPlayers; i++)
        {
            Debug.LogWarning("Adding " + ReInput.controllers.Joysticks[i].name + " for player " + i);
            ReInput.players.GetPlayer(i).controllers.AddController(ReInput.controllers.Joysticks[i], true);
        }
        if (!GameUtil.IsConsole())
        {
            Player player1 = ReInput.players.GetPlayer(0);
            player1.controllers.AddController(Rewired.ControllerType.Mouse, 0, true);
            player1.controllers.AddController(Rewired.ControllerType.Keyboard, 0, true);
        }
        SaveManager.GetInstance().ApplyJoystickMapping();
    }


    /// <summary>
    /// With no new joystick it rebuilds everything from scratch: clear all players, restore saved
    /// bindings, hand out leftover joysticks, then settle the keyboard. With a new joystick it only
    /// places that device and leaves existing assignments alone.
    /// </summary>
    private void AutoAssignJoysticks(int numPlayers, Joystick newJoystick)
    {
        bool foundAssociation = false;
        if (newJoystick == null)
        {
            foreach (Player player in ReInput.players.Players)
            {
                player.controllers.ClearAllControllers();
            }
            List<SaveOptions.PlayerControllersBinding> playersControllersBinding = SaveManager.GetInstance().saveOptions._playersControllersBinding;
            // Saved entries are applied in list order, and each restores only what the player does
            // not already have.
            foreach (var controllersBinding in playersControllersBinding/*For previoulsy saved controllers binding*/)
            {
                Player player = ReInput.players.GetPlayer(controllersBinding._playerId);
                if (!player.controllers.hasMouse && controllersBinding._hasMouse)
                {
                    player.controllers.AddController(Rewired.ControllerType.Mouse, 0, false);
                }
                if (!player.controllers.hasKeyboard && controllersBinding._hasKeyboard)
                {
                    player.controllers.AddController(Rewired.ControllerType.Keyboard, 0, false);
                }
                // Matches by hardware type, not by device, so with two pads of the same type the
                // first unassigned one is taken.
                if (player.controllers.joystickCount == 0 && controllersBinding._joystick != Guid.Empty)
                {
                    List<Joystick> joysticks = GetUnassignedJoysticks();
                    foreach (var joystick in joysticks)
                    {
                        if (controllersBinding._joystick == joystick.hardwareTypeGuid)
                        {
                            player.controllers.AddController(joystick, true);
                            break;
                        }
                    }
                }
            }

            // Leftovers go to players without a joystick in player order; a joystick left over
            // when every player already has one stays unassigned.
            List<Joystick> unassignedJoysticksFirstPass = GetUnassignedJoysticks();
            AssignUnassignedJoysticks(false, unassignedJoysticksFirstPass);

            Player mainPlayer = ReInput.players.GetPlayer(0);
            // If someone has the keyboard but player 0 has neither a joystick nor the keyboard,
            // keyboard and mouse are moved to player 0 and removed from everyone else. If nobody
            // has the keyboard, player 0 gets it.
            if (IsKeyboardAssigned())
            {
                if (mainPlayer.controllers.joystickCount == 0 && !mainPlayer.controllers.hasKeyboard)
                {
                    foreach (var player in ReInput.players.Players)
                    {
                        if (player.id == 0)
                        {
                            player.controllers.AddController(Rewired.ControllerType.Keyboard, 0, false);
                            player.controllers.AddController(Rewired.ControllerType.Mouse, 0, false);
                        }
                        else if (player.controllers.hasKeyboard) //Keyboard logitech are reported as joystick somewhat, so remove in less they actually have a joystick
                        {
                            player.controllers.RemoveController(Rewired.ControllerType.Keyboard, 0);
                            player.controllers.RemoveController(Rewired.ControllerType.Mouse, 0);
                        }
                    }
                }
            }
            else
            {
                mainPlayer.controllers.AddController(Rewired.ControllerType.Keyboard, 0, false);
                mainPlayer.controllers.AddController(Rewired.ControllerType.Mouse, 0, false);
            }
        }
        else
        {
            List<SaveOptions.PlayerControllersBinding> playersControllersBinding = SaveManager.GetInstance().saveOptions._playersControllersBinding;
            foreach (var controllersBinding in playersControllersBinding/*For previoulsy saved controllers binding*/)
            {
                Player player = ReInput.players.GetPlayer(controllersBinding._playerId);
                // A player only receives the joystick if it currently has none and its saved entry
                // names the same hardware type.
                if(player.controllers.joystickCount == 0 && controllersBinding._joystick == newJoystick.hardwareTypeGuid)
                {
                    player.controllers.AddController(newJoystick, true);
                    foundAssociation = true;
                }
            }
            // Fallback when no saved entry matched. Example: player 0 has a pad, player 1 has the
            // keyboard, player 2 has nothing; the first pass picks player 2. If player 2 did not
            // exist, the second pass would give it to player 1.
            if(foundAssociation == false)
            {
                foundAssociation = AssignNewJoystick(true, newJoystick);
                if (!foundAssociation)
                {
                    AssignNewJoystick(false, newJoystick);
                }
            }
        }

        SaveCurrentBindings();
        SaveManager.GetInstance().ApplyJoystickMapping();
        _isAssigning = false;
    }

    /// <summary>
    /// Rebuilds the saved list with one entry per player. Only the first joystick's hardware type
    /// is kept, or Guid.Empty when the player has none.
    /// </summary>
    private void SaveCurrentBindings()
    {
        SaveManager.GetInstance().saveOptions._playersControllersBinding.Clear();
        foreach (Player player in ReInput.players.Players)
        {
            SaveOptions.PlayerControllersBinding playerControllersBinding = new SaveOptions.PlayerControllersBinding();
            playerControllersBinding._playerId = player.id;
            playerControllersBinding._joystick = player.controllers.joystickCount > 0 ? player.controllers.Joysticks[0].hardwareTypeGuid : Guid.Empty;
            playerControllersBinding._hasKeyboard = player.controllers.hasKeyboard;
            playerControllersBinding._hasMouse = player.controllers.hasMouse;
            SaveManager.GetInstance().saveOptions._playersControllersBinding.Add(playerControllersBinding);
        }
    }

    private void AssignUnassignedJoysticks(bool assignToNewPlayersFirst, List<Joystick> joysticks)
    {
        foreach (var joystick in joysticks)
        {
            foreach (var player in ReInput.players.Players)
            {
                // In the stricter mode a player must also have no keyboard; player 0 is not
                // treated specially here.
                bool condition = assignToNewPlayersFirst ? player.controllers.joystickCount == 0 && !player.controllers.hasKeyboard : player.controllers.joystickCount == 0;
                if (condition)
                {
                    player.controllers.AddController(joystick, true);
                    break;
                }
            }
        }
    }

    private bool AssignNewJoystick(bool assignToNewPlayerFirst, Joystick newJoystick)
    {
        foreach (Player player in ReInput.players.Players)
        {
            // In the first pass player 0 only needs to lack a joystick, while other players must
            // also lack the keyboard. Returns false when nobody qualifies, leaving the joystick
            // unassigned.
            bool condition = (assignToNewPlayerFirst && player.id != 0) ? player.controllers.joystickCount == 0 && !player.controllers.hasKeyboard : player.controllers.joystickCount == 0;
            if (condition)
            {
                player.controllers.AddController(newJoystick, false);
                return true;
            }
        }
        return false;
    }

    public void TemporaryAssignToPlayer(int playerId, ControllerType type)
    {
        _temporaryAssignation[playerId] = type;
        // Listeners of AssignationChanged are notified on every call, even when the value is
        // unchanged.
        ActionDelegateOverride.Invoke(AssignationChanged);
    }

    /// <summary>
    /// Valid when player 0 chose something other than NONE, at most one player uses the keyboard,
    /// and the joysticks requested do not exceed those connected. Example: player 0
    /// KEYBOARD_JOYSTICK and player 1 JOYSTICK with one pad connected gives a joystick count of 2,
    /// so the result is false. Player 0 must have an entry, or the dictionary lookup throws.
    /// </summary>
    public bool IsTemporaryAssignationValid()
    {
        int keyboardCount = 0;
        int joystickCount = 0;
        bool playerZeroAssigned = false;
        playerZeroAssigned = _temporaryAssignation[0] != ControllerType.NONE;

        foreach (var association in _temporaryAssignation)
        {
            if(association.Value == ControllerType.KEYBOARD)
            {
                keyboardCount++;
            }
            else if(association.Value == ControllerType.JOYSTICK)
            {
                joystickCount++;
            }
            else if(association.Value == ControllerType.KEYBOARD_JOYSTICK)
            {
                keyboardCount++;
                joystickCount++;
            }
        }
        return playerZeroAssigned && keyboardCount <= 1 && joystickCount <= ReInput.controllers.joystickCount;
    }

    /// <summary>
    /// Returns the internal dictionary itself, so changes made by the caller change this manager's
    /// state without raising AssignationChanged.
    /// </summary>
    public Dictionary<int, ControllerType> GetCurrentAssignation()
    {
        return _temporaryAssignation;
    }

    /// <summary>
    /// A joystick counts as assigned only when it is some player's first joystick; inactive
    /// joysticks are skipped entirely.
    /// </summary>
    public List<Joystick> GetUnassignedJoysticks()
    {
        List<Joystick> unassignedJoysticks = new List<Joystick>();
        foreach (var joystick in ReInput.controllers.Joysticks)
        {
            if (!_activeJoysticks.Contains(joystick))
            {
                continue;
            }
            bool found = false;
            foreach (var player in ReInput.players.Players)
            {
                if( player.controllers.joystickCount > 0 && player.controllers.Joysticks[0] == joystick)
                {
                    found = true;
                }
            }
            if (!found)
            {
                unassignedJoysticks.Add(joystick);
            }
        }
        return unassignedJoysticks;
    }

    private bool IsKeyboardAssigned()
    {
        bool found = false;
        foreach (Player player in ReInput.players.Players)
        {
            if (player.controllers.hasKeyboard)
            {
                found = true;
            }
        }
        return found;
    }
}
