// Stand-in for the Rewired input package (players, their controllers and maps); not the package's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// A player: the controllers assigned to it, its maps for them, and its actions as those maps
    /// turn the controllers' state into values once a frame.
    /// </summary>
    public class Player
    {
        private float[] _value = new float[0];
        private float[] _previous = new float[0];
        private float[] _nextRepeat = new float[0];
        private bool[] _repeat = new bool[0];
        private int[] _downFrame = new int[0];
        private int[] _upFrame = new int[0];

        public int id { get; private set; }
        public ControllerHelper controllers { get; private set; }
        internal bool isSystem { get; private set; }
        /// <summary>
        /// One input behaviour serves every action of this player in this stub, and its button dead
        /// zone, repeat rate and repeat delay drive all the button reads below; in Rewired each
        /// action names its own input behaviour and a player holds one of each.
        /// </summary>
        internal InputBehavior inputBehavior { get; private set; }

        internal Player(int id, bool isSystem)
        {
            this.id = id;
            this.isSystem = isSystem;
            inputBehavior = new InputBehavior();
            controllers = new ControllerHelper(this);
        }

        // ---- once a frame (ReInput.Tick) ----

        internal void UpdateActions(float now)
        {
            int count = ReInput.ActionCount;
            if (_value.Length != count)
            {
                _value = new float[count];
                _previous = new float[count];
                _nextRepeat = new float[count];
                _repeat = new bool[count];
                _downFrame = new int[count];
                _upFrame = new int[count];
            }
            float[] old = _previous;
            _previous = _value;
            _value = old;
            Array.Clear(_value, 0, count);

            foreach (ControllerMap map in controllers.maps.AllMaps)
            {
                if (!map.enabled) continue;
                Controller controller = controllers.GetAssigned(map.controllerType, map.controllerId);
                if (controller == null || !controller.enabled || !controller.isConnected) continue;
                foreach (ActionElementMap m in map.ElementMaps)
                {
                    int index = ReInput.ActionIndex(m.actionId);
                    if (index >= 0) _value[index] += m.Evaluate(controller);
                }
            }

            float interval = inputBehavior.buttonRepeatRate > 0f ? 1f / inputBehavior.buttonRepeatRate : float.MaxValue;
            for (int i = 0; i < count; i++)
            {
                _value[i] = Mathf.Clamp(_value[i], -1f, 1f);
                bool held = IsHeld(_value[i]);
                if (!held && IsHeld(_previous[i])) _upFrame[i] = Time.frameCount;
                if (held && !IsHeld(_previous[i]))
                {
                    _downFrame[i] = Time.frameCount;
                    _repeat[i] = true;
                    _nextRepeat[i] = now + (inputBehavior.buttonRepeatDelay > 0f ? inputBehavior.buttonRepeatDelay : interval);
                }
                else if (held && now >= _nextRepeat[i])
                {
                    _repeat[i] = true;
                    _nextRepeat[i] = now + interval;
                }
                else
                {
                    _repeat[i] = false;
                }
            }
        }

        private bool IsHeld(float value)
        {
            return value >= inputBehavior.buttonDeadZone;
        }

        private int Index(string actionName)
        {
            // A read updates the input for the current frame itself in this stub, so actions are
            // current even when no InputManager has ticked yet this frame; Rewired updates input
            // in its own update loop, not when an action is read.
            ReInput.Tick();
            int index = ReInput.ActionIndex(actionName);
            return index < _value.Length ? index : -1;
        }

        // ---- actions ----

        /// <summary>True while a bound element holds the action on.</summary>
        public bool GetButton(string actionName)
        {
            int i = Index(actionName);
            return i >= 0 && IsHeld(_value[i]);
        }

        /// <summary>True on the first frame the action is held; in a fixed step, at the first fixed step after that frame.</summary>
        public bool GetButtonDown(string actionName)
        {
            int i = Index(actionName);
            if (i >= 0 && Time.inFixedTimeStep) return _downFrame[i] > ReInput.previousFixedFrame;
            return i >= 0 && IsHeld(_value[i]) && !IsHeld(_previous[i]);
        }

        /// <summary>True on the first frame the action is no longer held; in a fixed step, at the first fixed step after that frame.</summary>
        public bool GetButtonUp(string actionName)
        {
            int i = Index(actionName);
            if (i >= 0 && Time.inFixedTimeStep) return _upFrame[i] > ReInput.previousFixedFrame;
            return i >= 0 && !IsHeld(_value[i]) && IsHeld(_previous[i]);
        }

        /// <summary>True when pressed, then again at the input behaviour's repeat rate while held.</summary>
        public bool GetButtonRepeating(string actionName)
        {
            int i = Index(actionName);
            return i >= 0 && _repeat[i];
        }

        /// <summary>The action's value, -1 to 1, unsmoothed.</summary>
        public float GetAxisRaw(string actionName)
        {
            int i = Index(actionName);
            return i >= 0 ? _value[i] : 0f;
        }

        // ---- controllers ----

        public class ControllerHelper
        {
            private readonly Player _player;
            private readonly List<Controller> _assigned = new List<Controller>();

            public MapHelper maps { get; private set; }

            internal ControllerHelper(Player player)
            {
                _player = player;
                maps = new MapHelper(player);
            }

            public bool hasKeyboard { get { return _assigned.Exists(c => c.type == ControllerType.Keyboard); } }
            public bool hasMouse { get { return _assigned.Exists(c => c.type == ControllerType.Mouse); } }
            public int joystickCount { get { return _assigned.FindAll(c => c.type == ControllerType.Joystick).Count; } }

            public IList<Joystick> Joysticks
            {
                get
                {
                    List<Joystick> list = new List<Joystick>();
                    foreach (Controller c in _assigned)
                    {
                        if (c is Joystick) list.Add((Joystick)c);
                    }
                    return list.AsReadOnly();
                }
            }

            /// <summary>The keyboard (there is one), whether or not this player holds it.</summary>
            public Keyboard Keyboard { get { return ReInput.controllers.Keyboard; } }

            internal Controller GetAssigned(ControllerType type, int controllerId)
            {
                return _assigned.Find(c => c.type == type && c.id == controllerId);
            }

            public void AddController(ControllerType controllerType, int controllerId, bool removeFromOtherPlayers)
            {
                AddController(ReInput.FindController(controllerType, controllerId), removeFromOtherPlayers);
            }

            /// <summary>
            /// Gives the player the controller, loading its default maps when the player has none
            /// for it. removeFromOtherPlayers takes it from the other game players (never from the
            /// system player).
            /// </summary>
            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null) return;
                if (removeFromOtherPlayers)
                {
                    foreach (Player other in ReInput.players.Players)
                    {
                        if (other != _player) other.controllers.RemoveController(controller);
                    }
                }
                if (_assigned.Contains(controller)) return;
                _assigned.Add(controller);
                if (maps.GetMaps(controller.type, controller.id).Count == 0)
                {
                    maps.LoadDefaultMapsFor(controller.type, controller.id);
                }
            }

            public void RemoveController(ControllerType controllerType, int controllerId)
            {
                RemoveController(GetAssigned(controllerType, controllerId));
            }

            /// <summary>Takes the controller from the player; a joystick's maps go with it.</summary>
            public void RemoveController(Controller controller)
            {
                if (controller == null || !_assigned.Remove(controller)) return;
                if (controller.type == ControllerType.Joystick)
                {
                    maps.RemoveMaps(controller.type, controller.id);
                }
            }

            public void ClearAllControllers()
            {
                foreach (Controller c in _assigned.ToArray())
                {
                    RemoveController(c);
                }
            }

            // ---- maps ----

            public class MapHelper
            {
                private readonly Player _player;
                private readonly List<ControllerMap> _maps = new List<ControllerMap>();

                internal MapHelper(Player player)
                {
                    _player = player;
                }

                internal IList<ControllerMap> AllMaps { get { return _maps.AsReadOnly(); } }

                internal List<ControllerMap> GetMaps(ControllerType type, int controllerId)
                {
                    return _maps.FindAll(m => m.controllerType == type && m.controllerId == controllerId);
                }

                public ControllerMap GetFirstMapInCategory(ControllerType controllerType, int controllerId, int categoryId)
                {
                    return _maps.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryId == categoryId);
                }

                /// <summary>
                /// Reads a map written by ControllerMap.ToXmlString and puts it in place of the
                /// player's map of the same category and layout for that controller. False (and
                /// nothing changes) for empty or unreadable text, or a joystick the player lacks.
                /// </summary>
                public bool AddMapFromXml(ControllerType controllerType, int controllerId, string xml)
                {
                    if (controllerType == ControllerType.Joystick && _player.controllers.GetAssigned(controllerType, controllerId) == null)
                    {
                        return false;
                    }
                    ControllerMap map = ControllerMap.FromXml(xml, controllerType, controllerId);
                    if (map == null)
                    {
                        if (!string.IsNullOrEmpty(xml)) Debug.LogError("Rewired: the XML is not a " + controllerType + " map.");
                        return false;
                    }
                    Put(map);
                    return true;
                }

                /// <summary>
                /// Puts the configuration's default maps back for the keyboard, the mouse, or
                /// each joystick the player holds.
                /// </summary>
                public void LoadDefaultMaps(ControllerType controllerType)
                {
                    if (controllerType == ControllerType.Joystick)
                    {
                        foreach (Joystick j in _player.controllers.Joysticks)
                        {
                            LoadDefaultMapsFor(ControllerType.Joystick, j.id);
                        }
                    }
                    else
                    {
                        LoadDefaultMapsFor(controllerType, 0);
                    }
                }

                internal void LoadDefaultMapsFor(ControllerType controllerType, int controllerId)
                {
                    InputConfiguration config = ReInput.configuration;
                    if (config == null) return;
                    RemoveMaps(controllerType, controllerId);
                    foreach (MapDefinition definition in config.maps)
                    {
                        if (definition.controllerType == controllerType)
                        {
                            _maps.Add(ControllerMap.FromDefinition(definition, controllerId));
                        }
                    }
                }

                internal void RemoveMaps(ControllerType controllerType, int controllerId)
                {
                    _maps.RemoveAll(m => m.controllerType == controllerType && m.controllerId == controllerId);
                }

                private void Put(ControllerMap map)
                {
                    int index = _maps.FindIndex(m => m.controllerType == map.controllerType && m.controllerId == map.controllerId
                        && m.categoryId == map.categoryId && m.layoutId == map.layoutId);
                    if (index >= 0) _maps[index] = map;
                    else _maps.Add(map);
                }
            }
        }
    }
}
