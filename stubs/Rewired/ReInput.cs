// Stand-in for the Rewired input package (ReInput, the package's entry point); not the package's code.
//
// ReInput is ready once an InputManager component has woken and read the game's input
// configuration (see InputConfiguration.cs for where it is read from). Input is fed through
// ReInput.controllers (see Controllers.cs): Keyboard.SetKey, Mouse.SetButton/SetAxis,
// AddJoystick/RemoveJoystick and Joystick.SetButton/SetAxis.
//
// Once a frame (Time.frameCount), on the first read of that frame or from InputManager.Update,
// Rewired takes the fed controller state, works out every player's actions through the maps of
// the controllers assigned to that player, and then tells the last-active-controller listeners.
// Reads made in a fixed step (Time.inFixedTimeStep; InputManager also ticks in FixedUpdate) see
// a down or up edge once, at the first fixed step after the frame it happened in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private static InputConfiguration _config;
        private static bool _isReady;
        private static readonly List<Player> _players = new List<Player>();
        private static readonly List<Player> _allPlayers = new List<Player>();
        private static Player _systemPlayer;
        private static Keyboard _keyboard;
        private static Mouse _mouse;
        private static readonly List<Joystick> _joysticks = new List<Joystick>();
        private static int _nextJoystickId;
        private static int _lastFrame = int.MinValue;
        private static float _lastFixedTime = -1f;
        private static int _fixedFrame, _previousFixedFrame;
        private static readonly Dictionary<string, int> _actionIndexByName = new Dictionary<string, int>();
        private static readonly Dictionary<int, int> _actionIndexById = new Dictionary<int, int>();
        private static readonly HashSet<string> _reportedUnknownActions = new HashSet<string>();

        private static readonly PlayerHelper _playerHelper = new PlayerHelper();
        private static readonly ControllerHelper _controllerHelper = new ControllerHelper();
        private static readonly MappingHelper _mappingHelper = new MappingHelper();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public static bool isReady { get { return _isReady; } }
        public static PlayerHelper players { get { return _playerHelper; } }
        public static ControllerHelper controllers { get { return _controllerHelper; } }
        public static MappingHelper mapping { get { return _mappingHelper; } }

        // ---- start and end (InputManager) ----

        internal static void Initialize(InputConfiguration config)
        {
            Shutdown();
            _config = config;
            for (int i = 0; i < config.actions.Count; i++)
            {
                _actionIndexByName[config.actions[i].name] = i;
                _actionIndexById[config.actions[i].id] = i;
            }
            _keyboard = new Keyboard();
            _mouse = new Mouse(config.mouseElements);
            _isReady = true;
            foreach (PlayerDefinition definition in config.players)
            {
                Player player = new Player(definition.id, definition.isSystem);
                _allPlayers.Add(player);
                if (definition.isSystem) _systemPlayer = player;
                else _players.Add(player);
                // Every player holds its keyboard and mouse maps; the controllers listed are
                // assigned at start.
                player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
                player.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
                if (definition.keyboard) player.controllers.AddController(_keyboard, false);
                if (definition.mouse) player.controllers.AddController(_mouse, false);
            }
        }

        internal static void Shutdown()
        {
            _isReady = false;
            _config = null;
            _players.Clear();
            _allPlayers.Clear();
            _systemPlayer = null;
            _keyboard = null;
            _mouse = null;
            _joysticks.Clear();
            _nextJoystickId = 0;
            _lastFrame = int.MinValue;
            _lastFixedTime = -1f;
            _fixedFrame = _previousFixedFrame = 0;
            _actionIndexByName.Clear();
            _actionIndexById.Clear();
            _reportedUnknownActions.Clear();
            _controllerHelper.Reset();
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
            ControllerDisconnectedEvent = null;
        }

        internal static InputConfiguration configuration { get { return _config; } }

        // ---- once a frame ----

        /// <summary>Reads the fed state for this frame; does nothing more the rest of the frame.</summary>
        internal static void Tick()
        {
            if (!_isReady) return;
            if (Time.inFixedTimeStep && Time.fixedTime != _lastFixedTime)
            {
                _lastFixedTime = Time.fixedTime;
                _previousFixedFrame = _fixedFrame;
                _fixedFrame = Time.frameCount;
            }
            int frame = Time.frameCount;
            if (frame == _lastFrame) return;
            _lastFrame = frame;
            float now = Time.unscaledTime;

            List<Controller> wentDown = new List<Controller>();
            foreach (Controller c in AllControllers())
            {
                if (c.Roll()) wentDown.Add(c);
            }
            foreach (Player p in _allPlayers)
            {
                p.UpdateActions(now);
            }
            _controllerHelper.UpdateLastActive(wentDown);
        }

        /// <summary>The frame of the fixed step before the current one; edges after it are new to this step.</summary>
        internal static int previousFixedFrame { get { return _previousFixedFrame; } }

        internal static IEnumerable<Controller> AllControllers()
        {
            if (_keyboard != null) yield return _keyboard;
            if (_mouse != null) yield return _mouse;
            foreach (Joystick j in _joysticks.ToArray()) yield return j;
        }

        // ---- lookups shared by the other classes ----

        internal static int ActionCount { get { return _config == null ? 0 : _config.actions.Count; } }

        internal static int ActionIndex(int actionId)
        {
            int index;
            return _actionIndexById.TryGetValue(actionId, out index) ? index : -1;
        }

        internal static int ActionIndex(string actionName)
        {
            int index;
            if (actionName != null && _actionIndexByName.TryGetValue(actionName, out index)) return index;
            if (_reportedUnknownActions.Add(actionName ?? "(null)"))
            {
                Debug.LogError("Rewired: no action named \"" + actionName + "\" in the input configuration.");
            }
            return -1;
        }

        internal static ControllerElementIdentifier FindElement(ControllerType type, int elementIdentifierId)
        {
            if (type == ControllerType.Keyboard)
            {
                return _keyboard == null ? null : _keyboard.GetElementIdentifierById(elementIdentifierId);
            }
            if (_config == null) return null;
            return _config.ElementsOf(type).Find(e => e.id == elementIdentifierId);
        }

        internal static Controller FindController(ControllerType type, int controllerId)
        {
            switch (type)
            {
                case ControllerType.Keyboard: return controllerId == 0 ? _keyboard : null;
                case ControllerType.Mouse: return controllerId == 0 ? _mouse : null;
                case ControllerType.Joystick: return _joysticks.Find(j => j.id == controllerId);
                default: return null;
            }
        }

        private static void Raise(Action<ControllerStatusChangedEventArgs> handler, Controller controller)
        {
            if (handler != null) handler(new ControllerStatusChangedEventArgs(controller));
        }

        // ---- helpers ----

        public class PlayerHelper
        {
            internal PlayerHelper() { }

            /// <summary>The game's players, without the system player.</summary>
            public IList<Player> Players { get { return _players.AsReadOnly(); } }

            public int playerCount { get { return _players.Count; } }

            public Player GetSystemPlayer()
            {
                return _systemPlayer;
            }

            public Player GetPlayer(int playerId)
            {
                Player p = _allPlayers.Find(x => x.id == playerId);
                if (p == null && _isReady) Debug.LogError("Rewired: no player with id " + playerId + ".");
                return p;
            }
        }

        public class ControllerHelper
        {
            private struct LastActiveListener
            {
                public Action<Controller> callback;
                public ControllerType type;
            }

            private readonly List<LastActiveListener> _listeners = new List<LastActiveListener>();
            private readonly Dictionary<ControllerType, Controller> _lastActiveByType = new Dictionary<ControllerType, Controller>();

            internal ControllerHelper() { }

            internal void Reset()
            {
                _listeners.Clear();
                _lastActiveByType.Clear();
            }

            public Keyboard Keyboard { get { return _keyboard; } }
            public Mouse Mouse { get { return _mouse; } }
            public IList<Joystick> Joysticks { get { return _joysticks.AsReadOnly(); } }
            public int joystickCount { get { return _joysticks.Count; } }

            public Joystick GetJoystick(int joystickId)
            {
                return _joysticks.Find(j => j.id == joystickId);
            }

            /// <summary>The controller of that type on which an element last went down.</summary>
            public Controller GetLastActiveController(ControllerType controllerType)
            {
                Tick();
                Controller c;
                return _lastActiveByType.TryGetValue(controllerType, out c) ? c : null;
            }

            public void AddLastActiveControllerChangedDelegate(Action<Controller> callback, ControllerType controllerType)
            {
                _listeners.Add(new LastActiveListener { callback = callback, type = controllerType });
            }

            public void RemoveLastActiveControllerChangedDelegate(Action<Controller> callback, ControllerType controllerType)
            {
                _listeners.RemoveAll(l => l.type == controllerType && l.callback == callback);
            }

            internal void UpdateLastActive(List<Controller> wentDown)
            {
                List<ControllerType> changed = new List<ControllerType>();
                foreach (Controller c in wentDown)
                {
                    Controller current;
                    _lastActiveByType.TryGetValue(c.type, out current);
                    if (current != c)
                    {
                        _lastActiveByType[c.type] = c;
                        if (!changed.Contains(c.type)) changed.Add(c.type);
                    }
                }
                foreach (ControllerType type in changed)
                {
                    Controller c = _lastActiveByType[type];
                    foreach (LastActiveListener l in _listeners.ToArray())
                    {
                        if (l.type == type) l.callback(c);
                    }
                }
            }

            /// <summary>Takes the joystick from every game player, and from the system player if asked.</summary>
            public void RemoveJoystickFromAllPlayers(Joystick joystick, bool includeSystemPlayer)
            {
                foreach (Player p in _allPlayers)
                {
                    if (!p.isSystem || includeSystemPlayer) p.controllers.RemoveController(joystick);
                }
            }

            /// <summary>
            /// Gives each joystick no game player holds to the first game player (by id order)
            /// that holds no joystick.
            /// </summary>
            public void AutoAssignJoysticks()
            {
                foreach (Joystick joystick in _joysticks)
                {
                    if (_players.Exists(p => p.controllers.GetAssigned(ControllerType.Joystick, joystick.id) != null)) continue;
                    Player free = _players.Find(p => p.controllers.joystickCount == 0);
                    if (free == null) return;
                    free.controllers.AddController(joystick, false);
                }
            }

            // ---- feeding: joysticks come and go ----

            /// <summary>
            /// Feeding: connects a gamepad with the joystick elements of the input configuration
            /// and raises ControllerConnectedEvent. Pads of one name share a hardwareTypeGuid.
            /// It is not assigned to any player (the game assigns it).
            /// </summary>
            public Joystick AddJoystick(string name)
            {
                if (!_isReady) throw new InvalidOperationException("Rewired is not ready: no InputManager has read the input configuration.");
                Joystick joystick = new Joystick(_nextJoystickId++, name, _config.joystickElements);
                _joysticks.Add(joystick);
                Raise(ControllerConnectedEvent, joystick);
                return joystick;
            }

            /// <summary>
            /// Feeding: unplugs a joystick. Raises ControllerPreDisconnectEvent while it is still
            /// listed, takes it from every player, then raises ControllerDisconnectedEvent.
            /// </summary>
            public void RemoveJoystick(Joystick joystick)
            {
                if (joystick == null || !_joysticks.Contains(joystick)) return;
                Raise(ControllerPreDisconnectEvent, joystick);
                foreach (Player p in _allPlayers)
                {
                    p.controllers.RemoveController(joystick);
                }
                _joysticks.Remove(joystick);
                joystick.isConnected = false;
                joystick.StopVibration();
                joystick.ClearState();
                Controller last;
                if (_lastActiveByType.TryGetValue(ControllerType.Joystick, out last) && last == joystick)
                {
                    _lastActiveByType.Remove(ControllerType.Joystick);
                }
                Raise(ControllerDisconnectedEvent, joystick);
            }
        }

        public class MappingHelper
        {
            internal MappingHelper() { }

            internal InputAction GetAction(int actionId)
            {
                int index = ActionIndex(actionId);
                return index < 0 ? null : _config.actions[index];
            }

            internal InputAction GetAction(string actionName)
            {
                int index;
                return actionName != null && _actionIndexByName.TryGetValue(actionName, out index) ? _config.actions[index] : null;
            }

            /// <summary>The action's id, or -1 when there is no such action.</summary>
            public int GetActionId(string actionName)
            {
                InputAction action = GetAction(actionName);
                return action == null ? -1 : action.id;
            }

            /// <summary>The player's input behaviour (one, id 0, for every action).</summary>
            public InputBehavior GetInputBehavior(int playerId, int behaviorId)
            {
                Player p = _allPlayers.Find(x => x.id == playerId);
                return p == null || behaviorId != 0 ? null : p.inputBehavior;
            }
        }
    }
}
