// Stand-in for the Rewired input package (actions, controller maps and element assignment); not the package's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

namespace Rewired
{
    internal class InputAction
    {
        public int id { get; private set; }
        public string name { get; private set; }

        /// <summary>
        /// The type and category id are taken but dropped: this stub keeps only the id and name,
        /// while Rewired's InputAction also exposes its type and category id.
        /// </summary>
        public InputAction(int id, string name, InputActionType type, int categoryId)
        {
            this.id = id;
            this.name = name;
        }
    }

    /// <summary>A named id of the configuration: an action category, map category or layout.</summary>
    internal class InputCategory
    {
        /// <summary>
        /// Both arguments are dropped, so this stub's category holds no id or name, while Rewired's
        /// InputCategory exposes both.
        /// </summary>
        public InputCategory(int id, string name) { }
    }

    /// <summary>A player's button timing settings (one behaviour, id 0, for every action).</summary>
    public class InputBehavior
    {
        /// <summary>Repeats a second of GetButtonRepeating while a button is held.</summary>
        public float buttonRepeatRate = 30f;
        /// <summary>Seconds a button is held before GetButtonRepeating starts repeating.</summary>
        internal float buttonRepeatDelay = 0f;
        /// <summary>An action reads as a held button once its value reaches this.</summary>
        internal float buttonDeadZone = 0.5f;
    }

    /// <summary>One binding in a controller map: an element (key, button or axis) to an action.</summary>
    public class ActionElementMap
    {
        private static int _nextId = 1000;
        internal static int NewId() { return _nextId++; }

        internal ControllerMap _map;

        public int id { get; internal set; }
        public int actionId { get; internal set; }
        public ControllerElementType elementType { get; internal set; }
        public int elementIdentifierId { get; internal set; }
        public AxisRange axisRange { get; internal set; }
        internal bool invert { get; set; }
        public Pole axisContribution { get; internal set; }
        public KeyboardKeyCode keyboardKeyCode { get; internal set; }
        internal ModifierKeyFlags modifierKeyFlags { get; set; }
        internal bool enabled { get; set; } = true;

        /// <summary>A binding not yet in any map (id as given), e.g. to assign to later.</summary>
        public ActionElementMap(int actionId, ControllerElementType elementType, int id)
        {
            this.actionId = actionId;
            this.elementType = elementType;
            this.id = id;
        }

        internal ActionElementMap() { }

        public KeyCode keyCode { get { return Keyboard.ToKeyCode(keyboardKeyCode); } }
        public ControllerMap controllerMap { get { return _map; } }

        /// <summary>The element's name, with " +" or " -" for half an axis; null outside a map.</summary>
        public string elementIdentifierName
        {
            get
            {
                if (_map == null) return null;
                if (_map.controllerType == ControllerType.Keyboard) return keyboardKeyCode.ToString();
                ControllerElementIdentifier element = ReInput.FindElement(_map.controllerType, elementIdentifierId);
                if (element == null) return null;
                if (elementType == ControllerElementType.Axis && axisRange == AxisRange.Positive) return element.positiveName;
                if (elementType == ControllerElementType.Axis && axisRange == AxisRange.Negative) return element.negativeName;
                return element.name;
            }
        }

        /// <summary>This binding's contribution to its action, from the controller's current state.</summary>
        internal float Evaluate(Controller controller)
        {
            if (!enabled) return 0f;
            float sign = axisContribution == Pole.Negative ? -1f : 1f;
            if (controller.type == ControllerType.Keyboard)
            {
                return controller.GetElementValue((int)keyboardKeyCode) > 0.5f ? sign : 0f;
            }
            float raw = controller.GetElementValue(elementIdentifierId);
            if (invert) raw = -raw;
            ControllerElementIdentifier element = controller.GetElementIdentifierById(elementIdentifierId);
            if (element == null) return 0f;
            if (element.elementType == ControllerElementType.Button)
            {
                return raw > 0.5f ? sign : 0f;
            }
            switch (axisRange)
            {
                case AxisRange.Positive: return Mathf.Max(raw, 0f) * sign;
                case AxisRange.Negative: return Mathf.Max(-raw, 0f) * sign;
                default: return raw;
            }
        }

        internal bool UsesSameElement(ElementAssignmentConflictCheck check, ControllerType type)
        {
            if (type == ControllerType.Keyboard)
            {
                return keyboardKeyCode == Keyboard.ToKeyboardKeyCode(check.keyboardKey) && modifierKeyFlags == check.modifierKeyFlags;
            }
            if (elementIdentifierId != check.elementIdentifierId) return false;
            // Two halves of one axis do not overlap; anything else on the same element does.
            if (elementType == ControllerElementType.Axis && axisRange != AxisRange.Full && check.axisRange != AxisRange.Full)
            {
                return axisRange == check.axisRange;
            }
            return true;
        }
    }

    /// <summary>A request to bind an element to an action in a controller map.</summary>
    public struct ElementAssignment
    {
        public ElementAssignmentType type;
        public int elementMapId;
        public Pole axisContribution;
        internal int elementIdentifierId;
        internal AxisRange axisRange;
        internal KeyCode keyboardKey;
        internal ModifierKeyFlags modifierKeyFlags;
        internal int actionId;
        internal bool invert;

        public ElementAssignment(KeyCode keyboardKey, ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution)
        {
            this = default(ElementAssignment);
            type = ElementAssignmentType.KeyboardKey;
            this.keyboardKey = keyboardKey;
            this.modifierKeyFlags = modifierKeyFlags;
            elementIdentifierId = (int)Keyboard.ToKeyboardKeyCode(keyboardKey);
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            elementMapId = -1;
        }

        public ElementAssignment(int elementIdentifierId, AxisRange axisRange, int actionId, Pole axisContribution)
        {
            this = default(ElementAssignment);
            type = axisRange == AxisRange.Full ? ElementAssignmentType.FullAxis : ElementAssignmentType.SplitAxis;
            this.elementIdentifierId = elementIdentifierId;
            this.axisRange = axisRange;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            elementMapId = -1;
        }

        public ElementAssignment(int elementIdentifierId, int actionId, Pole axisContribution)
        {
            this = default(ElementAssignment);
            type = ElementAssignmentType.Button;
            this.elementIdentifierId = elementIdentifierId;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            elementMapId = -1;
        }

        public ElementAssignmentConflictCheck ToElementAssignmentConflictCheck()
        {
            return new ElementAssignmentConflictCheck
            {
                elementMapId = elementMapId,
                elementIdentifierId = elementIdentifierId,
                axisRange = axisRange,
                keyboardKey = keyboardKey,
                modifierKeyFlags = modifierKeyFlags
            };
        }
    }

    /// <summary>What an assignment would take: checked against a map's other bindings.</summary>
    public struct ElementAssignmentConflictCheck
    {
        internal int elementMapId;
        internal int elementIdentifierId;
        internal AxisRange axisRange;
        internal KeyCode keyboardKey;
        internal ModifierKeyFlags modifierKeyFlags;
    }

    /// <summary>A binding that already uses the element an assignment asks for.</summary>
    public struct ElementAssignmentConflictInfo
    {
        public int actionId;
        public int elementMapId;
    }

    /// <summary>A player's bindings for one controller, in one map category and layout.</summary>
    public class ControllerMap
    {
        private readonly List<ActionElementMap> _elementMaps = new List<ActionElementMap>();

        /// <summary>
        /// The category and layout ids are internal here, while Rewired's ControllerMap exposes
        /// categoryId and layoutId publicly.
        /// </summary>
        internal int categoryId { get; private set; }
        internal int layoutId { get; private set; }
        public ControllerType controllerType { get; private set; }
        internal int controllerId { get; set; }
        /// <summary>
        /// Internal here, while Rewired's ControllerMap exposes enabled publicly, so game code
        /// cannot switch a map on or off through this stub.
        /// </summary>
        internal bool enabled { get; set; }

        internal ControllerMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId, bool enabled)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
            this.enabled = enabled;
        }

        internal static ControllerMap FromDefinition(MapDefinition definition, int controllerId)
        {
            ControllerMap map = new ControllerMap(definition.controllerType, controllerId, definition.categoryId, definition.layoutId, definition.enabled);
            foreach (BindDefinition b in definition.binds)
            {
                map.Add(new ActionElementMap
                {
                    id = ActionElementMap.NewId(),
                    actionId = b.actionId,
                    elementType = b.elementType,
                    elementIdentifierId = b.elementIdentifierId,
                    keyboardKeyCode = b.key,
                    axisRange = b.axisRange,
                    axisContribution = b.axisContribution,
                    invert = b.invert
                });
            }
            return map;
        }

        private void Add(ActionElementMap m)
        {
            m._map = this;
            _elementMaps.Add(m);
        }

        internal IList<ActionElementMap> ElementMaps { get { return _elementMaps; } }

        public int elementMapCount { get { return _elementMaps.Count; } }

        public ActionElementMap[] GetElementMapsWithAction(int actionId)
        {
            return _elementMaps.FindAll(m => m.actionId == actionId).ToArray();
        }

        public ActionElementMap[] GetElementMapsWithAction(string actionName)
        {
            return GetElementMapsWithAction(ReInput.mapping.GetActionId(actionName));
        }

        public ActionElementMap[] GetButtonMapsWithAction(int actionId)
        {
            return _elementMaps.FindAll(m => m.actionId == actionId && m.elementType == ControllerElementType.Button).ToArray();
        }

        public ActionElementMap[] GetButtonMapsWithAction(string actionName)
        {
            return GetButtonMapsWithAction(ReInput.mapping.GetActionId(actionName));
        }

        public bool ContainsAction(int actionId)
        {
            return _elementMaps.Exists(m => m.actionId == actionId);
        }

        public bool ContainsAction(string actionName)
        {
            return ContainsAction(ReInput.mapping.GetActionId(actionName));
        }

        public bool DeleteElementMap(int elementMapId)
        {
            int index = _elementMaps.FindIndex(m => m.id == elementMapId);
            if (index < 0) return false;
            _elementMaps[index]._map = null;
            _elementMaps.RemoveAt(index);
            return true;
        }

        public bool DeleteElementMapsWithAction(int actionId)
        {
            return _elementMaps.RemoveAll(m =>
            {
                if (m.actionId != actionId) return false;
                m._map = null;
                return true;
            }) > 0;
        }

        public bool DeleteElementMapsWithAction(string actionName)
        {
            return DeleteElementMapsWithAction(ReInput.mapping.GetActionId(actionName));
        }

        /// <summary>
        /// Writes the assignment over the binding whose id is assignment.elementMapId, or adds a
        /// new binding when this map holds no such id.
        /// </summary>
        public bool ReplaceOrCreateElementMap(ElementAssignment assignment)
        {
            if (ReInput.mapping.GetAction(assignment.actionId) == null) return false;
            ActionElementMap m = _elementMaps.Find(x => x.id == assignment.elementMapId);
            if (m == null)
            {
                m = new ActionElementMap { id = ActionElementMap.NewId() };
                Add(m);
            }
            m.actionId = assignment.actionId;
            m.axisContribution = assignment.axisContribution;
            m.invert = assignment.invert;
            m.modifierKeyFlags = assignment.modifierKeyFlags;
            if (controllerType == ControllerType.Keyboard)
            {
                m.keyboardKeyCode = Keyboard.ToKeyboardKeyCode(assignment.keyboardKey);
                m.elementIdentifierId = (int)m.keyboardKeyCode;
                m.elementType = ControllerElementType.Button;
                m.axisRange = AxisRange.Full;
            }
            else
            {
                ControllerElementIdentifier element = ReInput.FindElement(controllerType, assignment.elementIdentifierId);
                m.keyboardKeyCode = KeyboardKeyCode.None;
                m.elementIdentifierId = assignment.elementIdentifierId;
                m.elementType = element != null ? element.elementType : ControllerElementType.Button;
                m.axisRange = m.elementType == ControllerElementType.Axis ? assignment.axisRange : AxisRange.Full;
            }
            return true;
        }

        public bool DoesElementAssignmentConflict(ElementAssignmentConflictCheck conflictCheck)
        {
            foreach (ElementAssignmentConflictInfo info in ElementAssignmentConflicts(conflictCheck))
            {
                return true;
            }
            return false;
        }

        /// <summary>The other bindings in this map on the element the check asks for.</summary>
        public IEnumerable<ElementAssignmentConflictInfo> ElementAssignmentConflicts(ElementAssignmentConflictCheck conflictCheck)
        {
            List<ElementAssignmentConflictInfo> conflicts = new List<ElementAssignmentConflictInfo>();
            foreach (ActionElementMap m in _elementMaps)
            {
                if (m.id == conflictCheck.elementMapId) continue;
                if (!m.UsesSameElement(conflictCheck, controllerType)) continue;
                conflicts.Add(new ElementAssignmentConflictInfo { actionId = m.actionId, elementMapId = m.id });
            }
            return conflicts;
        }

        /// <summary>The map's bindings as XML, as saved in the options and read back by AddMapFromXml.</summary>
        public string ToXmlString()
        {
            XElement root = new XElement("ControllerMap",
                new XAttribute("controllerType", controllerType),
                new XAttribute("categoryId", categoryId),
                new XAttribute("layoutId", layoutId),
                new XAttribute("enabled", enabled));
            foreach (ActionElementMap m in _elementMaps)
            {
                root.Add(new XElement("ActionElementMap",
                    new XAttribute("actionId", m.actionId),
                    new XAttribute("elementType", m.elementType),
                    new XAttribute("elementIdentifierId", m.elementIdentifierId),
                    new XAttribute("axisRange", m.axisRange),
                    new XAttribute("invert", m.invert),
                    new XAttribute("axisContribution", m.axisContribution),
                    new XAttribute("keyboardKeyCode", m.keyboardKeyCode),
                    new XAttribute("modifierKeyFlags", m.modifierKeyFlags),
                    new XAttribute("enabled", m.enabled)));
            }
            return root.ToString();
        }

        /// <summary>Reads a map written by ToXmlString; null when the text is not such a map.</summary>
        internal static ControllerMap FromXml(string xml, ControllerType expectedType, int controllerId)
        {
            if (string.IsNullOrEmpty(xml)) return null;
            try
            {
                XElement root = XElement.Parse(xml);
                if (root.Name != "ControllerMap") return null;
                if (Enum<ControllerType>(root, "controllerType") != expectedType) return null;
                ControllerMap map = new ControllerMap(expectedType, controllerId, Int(root, "categoryId"), Int(root, "layoutId"), Bool(root, "enabled"));
                foreach (XElement e in root.Elements("ActionElementMap"))
                {
                    map.Add(new ActionElementMap
                    {
                        id = ActionElementMap.NewId(),
                        actionId = Int(e, "actionId"),
                        elementType = Enum<ControllerElementType>(e, "elementType"),
                        elementIdentifierId = Int(e, "elementIdentifierId"),
                        axisRange = Enum<AxisRange>(e, "axisRange"),
                        invert = Bool(e, "invert"),
                        axisContribution = Enum<Pole>(e, "axisContribution"),
                        keyboardKeyCode = Enum<KeyboardKeyCode>(e, "keyboardKeyCode"),
                        modifierKeyFlags = Enum<ModifierKeyFlags>(e, "modifierKeyFlags"),
                        enabled = Bool(e, "enabled")
                    });
                }
                return map;
            }
            catch (Exception e) when (e is System.Xml.XmlException || e is FormatException || e is ArgumentException || e is NullReferenceException)
            {
                return null;
            }
        }

        private static int Int(XElement e, string name)
        {
            return int.Parse((string)e.Attribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private static bool Bool(XElement e, string name)
        {
            return bool.Parse((string)e.Attribute(name));
        }

        private static T Enum<T>(XElement e, string name) where T : struct
        {
            return (T)System.Enum.Parse(typeof(T), (string)e.Attribute(name));
        }
    }
}
