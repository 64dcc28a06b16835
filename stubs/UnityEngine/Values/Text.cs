// Stand-in for the UnityEngine engine (TextMesh, Font, GUI); not the engine's code.
// Text is held, not drawn; immediate-mode GUI calls draw nothing.
namespace UnityEngine
{
    public enum FontStyle { Normal = 0 }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int glyphWidth { get; set; }
    }

    // A font's glyphs are not read from any file. A dynamic font (the default) makes a glyph for
    // every visible character it is asked to rasterize; a font given a characterInfo table knows
    // only those.
    public class Font : Object
    {
        public int fontSize;
        [SerializeField] private bool m_Dynamic = true;
        [SerializeField] private CharacterInfo[] m_CharacterInfo = new CharacterInfo[0];

        public Font() { name = ""; }

        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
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
                // Each glyph's width is half the pixel size, rounded up (16 px gives 8), and
                // whitespace gets 0; Unity instead measures each glyph from the font's own
                // outlines.
                info.glyphWidth = blank ? 0 : (px + 1) / 2;
                list.Add(info);
            }
            m_CharacterInfo = list.ToArray();
        }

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
        public int fontSize;
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;

        public GUIStyle() { }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
