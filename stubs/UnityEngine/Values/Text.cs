// Stand-in for the UnityEngine engine (TextMesh, Font, GUI); not the engine's code.
// Text is held, not drawn; immediate-mode GUI calls draw nothing.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
        public int glyphWidth { get; set; }
        public int glyphHeight { get; set; }
    }

    // A font's glyphs are not read from any file. A dynamic font (the default) makes a glyph for
    // every visible character it is asked to rasterize; a font given a characterInfo table knows
    // only those.
    public class Font : Object
    {
        public Material material;
        public int fontSize;
        [SerializeField] private bool m_Dynamic = true;
        [SerializeField] private CharacterInfo[] m_CharacterInfo = new CharacterInfo[0];

        public Font() { name = ""; }
        public Font(string name) { this.name = name; }

        public bool dynamic { get { return m_Dynamic; } }

        public CharacterInfo[] characterInfo
        {
            get { return (CharacterInfo[])m_CharacterInfo.Clone(); }
            set
            {
                m_CharacterInfo = value == null ? new CharacterInfo[0] : (CharacterInfo[])value.Clone();
                m_Dynamic = false;
            }
        }

        public bool HasCharacter(char c)
        {
            if (m_Dynamic) return !char.IsControl(c);
            foreach (CharacterInfo ci in m_CharacterInfo) if (ci.index == c) return true;
            return false;
        }

        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (!m_Dynamic || characters == null) return;
            int px = size > 0 ? size : (fontSize > 0 ? fontSize : 16);
            System.Collections.Generic.List<CharacterInfo> list = new System.Collections.Generic.List<CharacterInfo>(m_CharacterInfo);
            foreach (char c in characters)
            {
                if (char.IsControl(c)) continue;
                bool have = false;
                foreach (CharacterInfo ci in list) if (ci.index == c && ci.size == size && ci.style == style) { have = true; break; }
                if (have) continue;
                CharacterInfo info = new CharacterInfo();
                info.index = c;
                info.size = size;
                info.style = style;
                bool blank = char.IsWhiteSpace(c);
                info.advance = (px + 1) / 2;
                info.glyphWidth = blank ? 0 : (px + 1) / 2;
                info.glyphHeight = blank ? 0 : px;
                list.Add(info);
            }
            m_CharacterInfo = list.ToArray();
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            foreach (CharacterInfo ci in m_CharacterInfo)
            {
                if (ci.index == ch && (!m_Dynamic || (ci.size == size && ci.style == style)))
                {
                    info = ci;
                    return true;
                }
            }
            info = new CharacterInfo();
            return false;
        }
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
