// Stand-in for the Rewired input package (controllers and their elements); not the package's code.
//
// No device is read. The start or a test feeds the controllers, and Rewired turns their state
// into actions through each player's maps at the start of each frame (Time.frameCount):
//   ReInput.controllers.Keyboard.SetKey(KeyCode.Space, true)      key down / up (also KeyboardKeyCode)
//   ReInput.controllers.Mouse.SetButton(3, true)                  mouse element id (data file: 3 = left)
//   ReInput.controllers.Mouse.SetAxis(0, 12f)                     mouse axis element id
//   Joystick pad = ReInput.controllers.AddJoystick("Gamepad")     connects; raises ControllerConnectedEvent
//   pad.SetButton(6, true); pad.SetAxis(0, -1f)                   joystick element ids (data file: 6 = A,
//                                                                 0/1 = left stick X/Y, +Y is up)
//   ReInput.controllers.RemoveJoystick(pad)                       raises ControllerPreDisconnectEvent and
//                                                                 ControllerDisconnectedEvent
//   pad.GetVibration(0)                                           reads back a motor set by the game
// A fed state is seen from the next frame the stand-in reads (GetButtonDown is true on the first
// frame a bound element is down, GetButtonUp on the first frame after it is released).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Rewired
{
    /// <summary>One element of a controller: an axis or a button.</summary>
    internal class ControllerElementIdentifier
    {
        public int id { get; private set; }
        public string name { get; private set; }
        public string positiveName { get; private set; }
        public string negativeName { get; private set; }
        public ControllerElementType elementType { get; private set; }

        internal ControllerElementIdentifier(int id, string name, ControllerElementType elementType)
        {
            this.id = id;
            this.name = name;
            this.elementType = elementType;
            positiveName = elementType == ControllerElementType.Axis ? name + " +" : name;
            negativeName = elementType == ControllerElementType.Axis ? name + " -" : name;
        }
    }

    /// <summary>The result of polling a controller for an active element.</summary>
    public struct ControllerPollingInfo
    {
        public bool success;
        public ControllerType controllerType;
        public int elementIdentifierId;
        public ControllerElementType elementType;
        public Pole axisPole;
        internal KeyboardKeyCode keyboardKeyCode;

        public KeyCode keyboardKey { get { return Keyboard.ToKeyCode(keyboardKeyCode); } }
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public int controllerId { get; private set; }
        public ControllerType controllerType { get; private set; }

        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            controllerId = controller.id;
            controllerType = controller.type;
        }
    }

    public class Controller
    {
        /// <summary>An axis counts as pressed (for activity and polling) from this far out.</summary>
        internal const float AxisActiveThreshold = 0.5f;

        private readonly Dictionary<int, ControllerElementIdentifier> _elements = new Dictionary<int, ControllerElementIdentifier>();
        private readonly List<ControllerElementIdentifier> _elementList = new List<ControllerElementIdentifier>();
        // raw: what was fed; current/previous: what Rewired read at the start of this frame and
        // of the frame before.
        private readonly Dictionary<int, float> _raw = new Dictionary<int, float>();
        private Dictionary<int, float> _current = new Dictionary<int, float>();
        private Dictionary<int, float> _previous = new Dictionary<int, float>();

        public int id { get; private set; }
        public ControllerType type { get; private set; }
        public string name { get; private set; }
        public Guid hardwareTypeGuid { get; private set; }
        internal bool isConnected { get; set; }
        public bool enabled { get; } = true;

        internal Controller(int id, ControllerType type, string name, IEnumerable<ControllerElementIdentifier> elements)
        {
            this.id = id;
            this.type = type;
            this.name = name;
            hardwareTypeGuid = GuidFromName(type + "/" + name);
            isConnected = true;
            foreach (ControllerElementIdentifier e in elements)
            {
                _elements[e.id] = e;
                _elementList.Add(e);
            }
        }

        /// <summary>The same model name gives the same type guid, as the same pad model does.</summary>
        private static Guid GuidFromName(string name)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
            }
        }

        internal ControllerElementIdentifier GetElementIdentifierById(int elementIdentifierId)
        {
            ControllerElementIdentifier e;
            return _elements.TryGetValue(elementIdentifierId, out e) ? e : null;
        }

        /// <summary>True when a button (or key) went down this frame.</summary>
        public bool GetAnyButtonDown()
        {
            ReInput.Tick();
            foreach (ControllerElementIdentifier e in _elementList)
            {
                if (e.elementType == ControllerElementType.Button && IsDown(e)) return true;
            }
            return false;
        }

        // ---- feeding (the start or a test stands in for the device) ----

        protected void SetElement(int elementIdentifierId, float value)
        {
            if (!_elements.ContainsKey(elementIdentifierId))
            {
                throw new ArgumentException(name + " has no element " + elementIdentifierId);
            }
            _raw[elementIdentifierId] = value;
        }

        // ---- frame state ----

        internal float GetElementValue(int elementIdentifierId)
        {
            float v;
            return _current.TryGetValue(elementIdentifierId, out v) ? v : 0f;
        }

        private float GetPreviousValue(int elementIdentifierId)
        {
            float v;
            return _previous.TryGetValue(elementIdentifierId, out v) ? v : 0f;
        }

        private static bool IsActive(ControllerElementIdentifier e, float value)
        {
            return e.elementType == ControllerElementType.Button ? value > 0.5f : Mathf.Abs(value) >= AxisActiveThreshold;
        }

        private bool IsDown(ControllerElementIdentifier e)
        {
            return IsActive(e, GetElementValue(e.id)) && !IsActive(e, GetPreviousValue(e.id));
        }

        /// <summary>Reads the fed state for a new frame; true when an element went down.</summary>
        internal bool Roll()
        {
            Dictionary<int, float> old = _previous;
            _previous = _current;
            old.Clear();
            foreach (KeyValuePair<int, float> kv in _raw) old[kv.Key] = kv.Value;
            _current = old;
            if (!enabled || !isConnected)
            {
                _current.Clear();
            }
            foreach (ControllerElementIdentifier e in _elementList)
            {
                if (IsDown(e)) return true;
            }
            return false;
        }

        internal void ClearState()
        {
            _raw.Clear();
            _current.Clear();
            _previous.Clear();
        }

        // ---- polling ----

        private ControllerPollingInfo PollInfo(ControllerElementIdentifier e)
        {
            float value = GetElementValue(e.id);
            ControllerPollingInfo info = new ControllerPollingInfo
            {
                success = true,
                controllerType = type,
                elementIdentifierId = e.id,
                elementType = e.elementType,
                axisPole = value < 0f ? Pole.Negative : Pole.Positive
            };
            if (type == ControllerType.Keyboard)
            {
                info.keyboardKeyCode = (KeyboardKeyCode)e.id;
            }
            return info;
        }

        /// <summary>Every element held this frame, in element order.</summary>
        protected IEnumerable<ControllerPollingInfo> PollActive(bool buttonsOnly)
        {
            ReInput.Tick();
            List<ControllerPollingInfo> result = new List<ControllerPollingInfo>();
            foreach (ControllerElementIdentifier e in _elementList)
            {
                if (buttonsOnly && e.elementType != ControllerElementType.Button) continue;
                if (IsActive(e, GetElementValue(e.id))) result.Add(PollInfo(e));
            }
            return result;
        }

        /// <summary>The first element that went down this frame, or no success.</summary>
        protected ControllerPollingInfo PollFirstDown(bool buttonsOnly)
        {
            ReInput.Tick();
            foreach (ControllerElementIdentifier e in _elementList)
            {
                if (buttonsOnly && e.elementType != ControllerElementType.Button) continue;
                if (IsDown(e)) return PollInfo(e);
            }
            return new ControllerPollingInfo();
        }
    }

    public class Keyboard : Controller
    {
        private static readonly List<ControllerElementIdentifier> _keys = BuildKeys();

        internal Keyboard() : base(0, ControllerType.Keyboard, "Keyboard", _keys) { }

        private static List<ControllerElementIdentifier> BuildKeys()
        {
            List<ControllerElementIdentifier> keys = new List<ControllerElementIdentifier>();
            foreach (KeyboardKeyCode k in Enum.GetValues(typeof(KeyboardKeyCode)))
            {
                if (k != KeyboardKeyCode.None) keys.Add(new ControllerElementIdentifier((int)k, k.ToString(), ControllerElementType.Button));
            }
            return keys;
        }

        /// <summary>Feeding: holds a key down or lets it go.</summary>
        public void SetKey(KeyboardKeyCode key, bool down)
        {
            SetElement((int)key, down ? 1f : 0f);
        }

        /// <summary>Feeding: holds a key down or lets it go.</summary>
        public void SetKey(KeyCode key, bool down)
        {
            KeyboardKeyCode k = ToKeyboardKeyCode(key);
            if (k == KeyboardKeyCode.None) throw new ArgumentException("the keyboard has no key " + key);
            SetKey(k, down);
        }

        /// <summary>Every key held this frame.</summary>
        public IEnumerable<ControllerPollingInfo> PollForAllKeys()
        {
            return PollActive(true);
        }

        internal static KeyCode ToKeyCode(KeyboardKeyCode key)
        {
            KeyCode k;
            return Enum.TryParse(key.ToString(), out k) ? k : default(KeyCode);
        }

        internal static KeyboardKeyCode ToKeyboardKeyCode(KeyCode key)
        {
            KeyboardKeyCode k;
            return Enum.TryParse(key.ToString(), out k) && Enum.IsDefined(typeof(KeyboardKeyCode), k) ? k : KeyboardKeyCode.None;
        }
    }

    public class Mouse : Controller
    {
        internal Mouse(IEnumerable<ControllerElementIdentifier> elements) : base(0, ControllerType.Mouse, "Mouse", elements) { }

        /// <summary>Feeding: holds a mouse button down or lets it go.</summary>
        public void SetButton(int elementIdentifierId, bool down)
        {
            SetElement(elementIdentifierId, down ? 1f : 0f);
        }

        /// <summary>Feeding: sets a mouse axis (movement or wheel) for the frames to come.</summary>
        public void SetAxis(int elementIdentifierId, float value)
        {
            SetElement(elementIdentifierId, value);
        }

        /// <summary>The first button or axis that went active this frame.</summary>
        public ControllerPollingInfo PollForFirstElementDown()
        {
            return PollFirstDown(false);
        }

        /// <summary>The first button that went down this frame.</summary>
        public ControllerPollingInfo PollForFirstButtonDown()
        {
            return PollFirstDown(true);
        }
    }

    public class Joystick : Controller
    {
        private readonly float[] _motorLevel = new float[2];
        private readonly float[] _motorUntil = new float[2];

        internal Joystick(int id, string name, IEnumerable<ControllerElementIdentifier> elements) : base(id, ControllerType.Joystick, name, elements) { }

        /// <summary>Feeding: holds a button down or lets it go.</summary>
        public void SetButton(int elementIdentifierId, bool down)
        {
            SetElement(elementIdentifierId, down ? 1f : 0f);
        }

        /// <summary>Feeding: sets an axis, -1 to 1 (sticks: +X right, +Y up; triggers 0 to 1).</summary>
        public void SetAxis(int elementIdentifierId, float value)
        {
            SetElement(elementIdentifierId, Mathf.Clamp(value, -1f, 1f));
        }

        /// <summary>Every button held and axis pushed this frame.</summary>
        public IEnumerable<ControllerPollingInfo> PollForAllElements()
        {
            return PollActive(false);
        }

        public bool supportsVibration { get { return true; } }

        /// <summary>Sets both motors (0 to 1) for the given seconds each (0 or less: until stopped).</summary>
        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
        {
            SetMotor(0, leftMotorLevel, leftMotorDuration);
            SetMotor(1, rightMotorLevel, rightMotorDuration);
        }

        public void StopVibration()
        {
            SetMotor(0, 0f, 0f);
            SetMotor(1, 0f, 0f);
        }

        /// <summary>The level a motor runs at now (0 once its duration has passed).</summary>
        public float GetVibration(int motorIndex)
        {
            if (motorIndex < 0 || motorIndex >= _motorLevel.Length) return 0f;
            if (_motorUntil[motorIndex] > 0f && Time.unscaledTime >= _motorUntil[motorIndex]) return 0f;
            return _motorLevel[motorIndex];
        }

        private void SetMotor(int motorIndex, float level, float duration)
        {
            _motorLevel[motorIndex] = Mathf.Clamp01(level);
            _motorUntil[motorIndex] = duration > 0f ? Time.unscaledTime + duration : 0f;
        }
    }
}
