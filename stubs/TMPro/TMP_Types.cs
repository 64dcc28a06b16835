// Stand-in for the TextMesh Pro package (enums, font asset, sub-meshes, text info); not the package's code.
using System;
using UnityEngine;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0x0, Bold = 0x1, Italic = 0x2, Underline = 0x4, LowerCase = 0x8, UpperCase = 0x10,
        SmallCaps = 0x20, Strikethrough = 0x40, Superscript = 0x80, Subscript = 0x100, Highlight = 0x200
    }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
        Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196
    }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    /// <summary>A font asset: only held (glyphs are not read here).</summary>
    [Serializable]
    public class TMP_FontAsset : ScriptableObject
    {
        public Material material;
    }

    /// <summary>A sprite sheet that &lt;sprite=...&gt; tags draw from: only held.</summary>
    [Serializable]
    public class TMP_SpriteAsset : ScriptableObject
    {
        public Material material;
    }

    /// <summary>Extra mesh of a world-space text (for other fonts/sprites); held only.</summary>
    public class TMP_SubMesh : MonoBehaviour { }

    /// <summary>Extra mesh of a UI text (for other fonts/sprites); held only.</summary>
    public class TMP_SubMeshUI : MonoBehaviour { }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int lineNumber;
        public int materialReferenceIndex;
        public int vertexIndex;
        public Vector3 bottomLeft;
        public Vector3 topLeft;
        public Vector3 topRight;
        public Vector3 bottomRight;
    }

    public struct TMP_LineInfo
    {
        public int characterCount;
        public int visibleCharacterCount;
        public int firstCharacterIndex;
        public int lastCharacterIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
        public Color32[] colors32;
    }

    /// <summary>
    /// What the last layout of a text produced. The same object is filled again on every layout
    /// (callers keep a reference to it).
    /// </summary>
    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }
}
