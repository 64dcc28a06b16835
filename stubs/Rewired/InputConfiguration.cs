// Stand-in for the Rewired input package (reading the game's input configuration); not the package's code.
//
// The configuration is the game's data, not code: data/Rewired/InputConfig.txt at the repo root,
// a plain text file described in its own header. The InputManager component reads it on Awake
// from InputManager.dataFile when that is set, otherwise from
//     Path.Combine(Application.dataPath, "Rewired", "InputConfig.txt")
// so the start and the tests point the stand-in at it by setting the engine's data path to the
// repo's data/ folder (Application.SetPaths("<repo>/data", ...)) before the InputManager wakes,
// or by setting InputManager.dataFile on the component.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Rewired
{
    internal class PlayerDefinition
    {
        public int id;
        public bool keyboard;
        public bool mouse;
        public bool isSystem;
    }

    internal class BindDefinition
    {
        public int actionId;
        public ControllerElementType elementType;
        public int elementIdentifierId;
        public KeyboardKeyCode key;
        public AxisRange axisRange;
        public Pole axisContribution;
        public bool invert;
    }

    internal class MapDefinition
    {
        public ControllerType controllerType;
        public int categoryId;
        public int layoutId;
        public bool enabled;
        public List<BindDefinition> binds = new List<BindDefinition>();
    }

    /// <summary>The game's input configuration as read from its data file.</summary>
    internal class InputConfiguration
    {
        public List<InputCategory> actionCategories = new List<InputCategory>();
        public List<InputAction> actions = new List<InputAction>();
        public List<InputCategory> mapCategories = new List<InputCategory>();
        public List<InputCategory> layouts = new List<InputCategory>();
        public List<PlayerDefinition> players = new List<PlayerDefinition>();
        public List<ControllerElementIdentifier> mouseElements = new List<ControllerElementIdentifier>();
        public List<ControllerElementIdentifier> joystickElements = new List<ControllerElementIdentifier>();
        public List<MapDefinition> maps = new List<MapDefinition>();

        public static string DefaultPath
        {
            get { return Path.Combine(UnityEngine.Application.dataPath ?? "", "Rewired", "InputConfig.txt"); }
        }

        public static InputConfiguration Load(string path)
        {
            return Parse(File.ReadAllLines(path), path);
        }

        public static InputConfiguration Parse(string[] lines, string source)
        {
            InputConfiguration config = new InputConfiguration();
            MapDefinition currentMap = null;
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n];
                int hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash);
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0) continue;
                try
                {
                    switch (f[0])
                    {
                        case "category":
                            config.actionCategories.Add(new InputCategory(Int(f[1]), f[2]));
                            break;
                        case "action":
                            config.actions.Add(new InputAction(Int(f[1]), f[2], Parse<InputActionType>(f[3]), Int(f[4])));
                            break;
                        case "mapcategory":
                            config.mapCategories.Add(new InputCategory(Int(f[1]), f[2]));
                            break;
                        case "layout":
                            config.layouts.Add(new InputCategory(Int(f[1]), f[2]));
                            break;
                        case "player":
                        case "systemplayer":
                            PlayerDefinition p = new PlayerDefinition { id = Int(f[1]), isSystem = f[0] == "systemplayer" };
                            for (int i = 3; i < f.Length; i++)
                            {
                                if (f[i] == "keyboard") p.keyboard = true;
                                else if (f[i] == "mouse") p.mouse = true;
                                else throw new FormatException("unknown controller '" + f[i] + "'");
                            }
                            config.players.Add(p);
                            break;
                        case "element":
                            ControllerType elementOwner = Parse<ControllerType>(f[1]);
                            ControllerElementIdentifier element = new ControllerElementIdentifier(Int(f[2]), string.Join(" ", f, 4, f.Length - 4), Parse<ControllerElementType>(f[3]));
                            if (elementOwner == ControllerType.Mouse) config.mouseElements.Add(element);
                            else if (elementOwner == ControllerType.Joystick) config.joystickElements.Add(element);
                            else throw new FormatException("elements are listed for Mouse and Joystick only");
                            break;
                        case "map":
                            currentMap = new MapDefinition
                            {
                                controllerType = Parse<ControllerType>(f[1]),
                                categoryId = Int(f[2]),
                                layoutId = Int(f[3]),
                                enabled = f.Length < 5 || f[4] != "disabled"
                            };
                            config.maps.Add(currentMap);
                            break;
                        case "bind":
                            if (currentMap == null) throw new FormatException("bind before any map");
                            currentMap.binds.Add(config.ParseBind(currentMap.controllerType, f));
                            break;
                        default:
                            throw new FormatException("unknown record '" + f[0] + "'");
                    }
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    throw new FormatException(source + " line " + (n + 1) + ": " + e.Message, e);
                }
            }
            return config;
        }

        private BindDefinition ParseBind(ControllerType controllerType, string[] f)
        {
            InputAction action = actions.Find(a => a.name == f[1]);
            if (action == null) throw new FormatException("unknown action '" + f[1] + "'");
            BindDefinition b = new BindDefinition { actionId = action.id, axisRange = AxisRange.Full, axisContribution = Pole.Positive };
            if (controllerType == ControllerType.Keyboard)
            {
                b.key = Parse<KeyboardKeyCode>(f[2]);
                b.elementIdentifierId = (int)b.key;
                b.elementType = ControllerElementType.Button;
            }
            else
            {
                b.elementIdentifierId = Int(f[2]);
                ControllerElementIdentifier element = ElementsOf(controllerType).Find(e => e.id == b.elementIdentifierId);
                if (element == null) throw new FormatException("unknown element " + f[2]);
                b.elementType = element.elementType;
            }
            int signs = 0;
            for (int i = 3; i < f.Length; i++)
            {
                if (f[i] == "invert")
                {
                    b.invert = true;
                    continue;
                }
                bool axisRangeToken = b.elementType == ControllerElementType.Axis && signs == 0;
                if (axisRangeToken)
                {
                    b.axisRange = f[i] == "+" ? AxisRange.Positive : f[i] == "-" ? AxisRange.Negative : f[i] == "full" ? AxisRange.Full : throw new FormatException("bad axis range " + f[i]);
                }
                else
                {
                    b.axisContribution = f[i] == "+" ? Pole.Positive : f[i] == "-" ? Pole.Negative : throw new FormatException("bad sign " + f[i]);
                }
                signs++;
            }
            return b;
        }

        public List<ControllerElementIdentifier> ElementsOf(ControllerType type)
        {
            return type == ControllerType.Mouse ? mouseElements : type == ControllerType.Joystick ? joystickElements : new List<ControllerElementIdentifier>();
        }

        private static int Int(string s)
        {
            return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private static T Parse<T>(string s) where T : struct
        {
            T value;
            if (!Enum.TryParse(s, false, out value)) throw new FormatException("'" + s + "' is not a " + typeof(T).Name);
            return value;
        }
    }
}
