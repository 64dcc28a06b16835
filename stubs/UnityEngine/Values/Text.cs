// Stand-in for the UnityEngine engine (TextMesh, Font, GUI); not the engine's code.
// Text is held, not drawn; immediate-mode GUI calls draw nothing.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class Font : Object
    {
        public Material material;
        public int fontSize;

        public Font() { name = ""; }
        public Font(string name) { this.name = name; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public float characterSize = 1f;
        public float lineSpacing = 1f;
        public float offsetZ;
        public float tabSize = 4f;
        public bool richText = true;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public TextAlignment alignment = TextAlignment.Left;
        public FontStyle fontStyle = FontStyle.Normal;
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public Font font;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            normal.textColor = other.normal.textColor;
            normal.background = other.normal.background;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            font = other.font;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
        }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static Color contentColor = Color.white;
        public static bool enabled = true;
        public static int depth;

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) { return false; }
    }
}
