// Stand-in for the TextMesh Pro package (enums, font asset, sub-meshes, text info); not the package's code.
using System;
using UnityEngine;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0x0
    }

    public enum TextAlignmentOptions
    {
        TopLeft = 257
    }

    public enum TextOverflowModes { Overflow = 0 }

    /// <summary>A font asset: only held (glyphs are not read here).</summary>
    [Serializable]
    public class TMP_FontAsset : ScriptableObject
    {
    }

    /// <summary>A sprite sheet that &lt;sprite=...&gt; tags draw from: only held.</summary>
    [Serializable]
    public class TMP_SpriteAsset : ScriptableObject
    {
    }

    /// <summary>Extra mesh of a world-space text (for other fonts/sprites); held only.</summary>
    public class TMP_SubMesh : MonoBehaviour { }

    /// <summary>Extra mesh of a UI text (for other fonts/sprites); held only.</summary>
    public class TMP_SubMeshUI : MonoBehaviour { }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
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
