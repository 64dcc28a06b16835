// Stand-in for the TextMesh Pro package (text components); not the package's code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// A text. Glyphs are not drawn; after each change the text is laid out again into textInfo
    /// (on the next LateUpdate, or at once when textInfo/textBounds is read or ForceMeshUpdate is
    /// called), and TMPro_EventManager.TEXT_CHANGED_EVENT is raised with this object.
    /// Layout: rich-text tags are removed (&lt;sprite...&gt; is one visible character, &lt;br&gt;
    /// a line break), every remaining character counts (whitespace and '\n' are not visible),
    /// lines are the parts between '\n' (no word wrapping), each character is a box
    /// fontSize/2 wide and fontSize high (times unitsPerPoint), the first line's top-left at
    /// the origin. Each visible character has a quad of 4 vertices (bottom-left, top-left,
    /// top-right, bottom-right) in meshInfo[0].
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;

        protected TMP_TextInfo m_textInfo;
        private Bounds m_textBounds;
        private Mesh m_mesh;

        private bool m_havePropertiesChanged = true;

        /// <summary>Set by every change that needs a new layout; cleared by the layout.</summary>
        public bool havePropertiesChanged { get { return m_havePropertiesChanged; } set { m_havePropertiesChanged = value; } }

        protected TMP_Text() { }

        /// <summary>World units per font point (the UI text uses 1, the world-space text 0.1).</summary>
        protected virtual float unitsPerPoint { get { return 1f; } }

        public virtual string text
        {
            get { return m_text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_text == v) return;
                m_text = v;
                havePropertiesChanged = true;
            }
        }

        public override Color color
        {
            get { return base.color; }
            set { if (base.color != value) { base.color = value; havePropertiesChanged = true; } }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { if (m_fontAsset != value) { m_fontAsset = value; havePropertiesChanged = true; } }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { if (m_fontSize != value) { m_fontSize = value; havePropertiesChanged = true; } }
        }

        public FontStyles fontStyle
        {
            set { if (m_fontStyle != value) { m_fontStyle = value; havePropertiesChanged = true; } }
        }

        public TextAlignmentOptions alignment
        {
            set { if (m_textAlignment != value) { m_textAlignment = value; havePropertiesChanged = true; } }
        }

        public bool enableWordWrapping
        {
            set { if (m_enableWordWrapping != value) { m_enableWordWrapping = value; havePropertiesChanged = true; } }
        }

        public TextOverflowModes overflowMode
        {
            set { if (m_overflowMode != value) { m_overflowMode = value; havePropertiesChanged = true; } }
        }

        public TMP_SpriteAsset spriteAsset
        {
            get { return m_spriteAsset; }
            set { if (m_spriteAsset != value) { m_spriteAsset = value; havePropertiesChanged = true; } }
        }

        /// <summary>The current layout (laid out first if something changed).</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null || havePropertiesChanged) ForceMeshUpdate();
                return m_textInfo;
            }
        }

        /// <summary>Box around the visible characters of the current layout.</summary>
        public Bounds textBounds
        {
            get
            {
                if (m_textInfo == null || havePropertiesChanged) ForceMeshUpdate();
                return m_textBounds;
            }
        }

        /// <summary>Height of the laid-out lines: one font size (times unitsPerPoint) each.</summary>
        public float preferredHeight { get { return textInfo.lineCount * m_fontSize * unitsPerPoint; } }

        /// <summary>Box of the mesh from the last layout (not laid out again here, as the mesh is not).</summary>
        public Bounds bounds { get { return m_textBounds; } }

        public virtual void ForceMeshUpdate()
        {
            GenerateTextLayout();
        }

        /// <summary>Would upload the given mesh for drawing; the mesh is kept in meshInfo[index].</summary>
        public virtual void UpdateGeometry(Mesh mesh, int index)
        {
            if (m_textInfo != null && index >= 0 && index < m_textInfo.meshInfo.Length)
                m_textInfo.meshInfo[index].mesh = mesh;
        }

        /// <summary>The canvas rebuild: a changed text is laid out before the frame is drawn.</summary>
        private void LateUpdate()
        {
            if (havePropertiesChanged) ForceMeshUpdate();
        }

        // ---- layout ----

        /// <summary>The characters of the text once rich-text tags are removed.</summary>
        private List<char> ParseCharacters()
        {
            List<char> chars = new List<char>();
            string s = m_text ?? string.Empty;
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '<' && m_isRichText)
                {
                    int close = TagEnd(s, i);
                    if (close > i)
                    {
                        string tag = s.Substring(i + 1, close - i - 1).Trim().ToLowerInvariant();
                        if (tag.StartsWith("sprite")) chars.Add('\uE000');
                        else if (tag == "br") chars.Add('\n');
                        i = close + 1;
                        continue;
                    }
                }
                if (c != '\r') chars.Add(c);
                i++;
            }
            return chars;
        }

        /// <summary>Index of the '>' closing a tag that starts at start, or -1 when it is not a tag.</summary>
        private static int TagEnd(string s, int start)
        {
            int i = start + 1;
            if (i < s.Length && s[i] == '/') i++;
            if (i >= s.Length || !(char.IsLetter(s[i]) || s[i] == '#')) return -1;
            for (; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '>') return i;
                if (c == '<' || c == '\n') return -1;
            }
            return -1;
        }

        private void GenerateTextLayout()
        {
            if (m_textInfo == null) m_textInfo = new TMP_TextInfo();
            TMP_TextInfo info = m_textInfo;

            List<char> chars = ParseCharacters();
            int count = chars.Count;
            float unit = unitsPerPoint;
            float lineHeight = m_fontSize * unit;
            float advance = m_fontSize * 0.5f * unit;

            int lines = 0;
            if (count > 0)
            {
                lines = 1;
                foreach (char c in chars) if (c == '\n') lines++;
            }
            // The arrays only grow (callers may hold on to them); stale entries are cleared.
            if (info.characterInfo.Length < count) info.characterInfo = new TMP_CharacterInfo[count];
            else System.Array.Clear(info.characterInfo, 0, info.characterInfo.Length);
            if (info.lineInfo.Length < lines) info.lineInfo = new TMP_LineInfo[lines];
            else System.Array.Clear(info.lineInfo, 0, info.lineInfo.Length);

            List<Vector3> vertices = new List<Vector3>();
            int line = 0, visibleCount = 0;
            float x = 0f;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;

            for (int i = 0; i < count; i++)
            {
                char c = chars[i];
                bool visible = !char.IsWhiteSpace(c) && !char.IsControl(c);
                float top = -line * lineHeight;
                float bottom = top - lineHeight;

                TMP_CharacterInfo ci = new TMP_CharacterInfo();
                ci.isVisible = visible;
                ci.materialReferenceIndex = 0;
                ci.vertexIndex = visibleCount * 4;
                ci.bottomLeft = new Vector3(x, bottom, 0f);
                ci.topLeft = new Vector3(x, top, 0f);
                ci.topRight = new Vector3(x + advance, top, 0f);
                ci.bottomRight = new Vector3(x + advance, bottom, 0f);
                info.characterInfo[i] = ci;

                info.lineInfo[line].characterCount++;
                info.lineInfo[line].lastCharacterIndex = i;

                if (visible)
                {
                    vertices.Add(ci.bottomLeft);
                    vertices.Add(ci.topLeft);
                    vertices.Add(ci.topRight);
                    vertices.Add(ci.bottomRight);
                    visibleCount++;
                    info.lineInfo[line].visibleCharacterCount++;
                    minX = Mathf.Min(minX, x); maxX = Mathf.Max(maxX, x + advance);
                    minY = Mathf.Min(minY, bottom); maxY = Mathf.Max(maxY, top);
                }

                if (c == '\n')
                {
                    line++;
                    x = 0f;
                    // A last line after a final '\n' holds no character: it points at that '\n'.
                    info.lineInfo[line].firstCharacterIndex = i == count - 1 ? i : i + 1;
                    info.lineInfo[line].lastCharacterIndex = i;
                }
                else
                {
                    x += advance;
                }
            }

            info.characterCount = count;
            info.lineCount = lines;

            if (m_mesh == null) m_mesh = new Mesh();
            if (info.meshInfo.Length != 1) info.meshInfo = new TMP_MeshInfo[1];
            Vector3[] verts = vertices.ToArray();
            info.meshInfo[0].mesh = m_mesh;
            info.meshInfo[0].vertices = verts;
            m_mesh.vertices = verts;

            m_textBounds = visibleCount > 0
                ? new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0f), new Vector3(maxX - minX, maxY - minY, 0f))
                : new Bounds(Vector3.zero, Vector3.zero);

            havePropertiesChanged = false;
            TMPro_EventManager.ON_TEXT_CHANGED(this);
        }
    }

    /// <summary>A text drawn in the world (by a MeshRenderer).</summary>
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    public class TextMeshPro : TMP_Text
    {
        protected override float unitsPerPoint { get { return 0.1f; } }

        protected override void Awake()
        {
            base.Awake();
            if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
            if (GetComponent<MeshFilter>() == null) gameObject.AddComponent<MeshFilter>();
        }
    }

    /// <summary>A text drawn on a Canvas.</summary>
    public class TextMeshProUGUI : TMP_Text, ILayoutElement
    {
    }
}
