// Stand-in for the UnityEngine engine (renderers, materials, shaders, meshes); not the engine's code.
// Holders only: they keep what is set on them and give it back; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps renderer, material, shader and mesh settings in plain fields. World bounds come from a
    /// local draw size and centre supplied by SpriteRenderer or MeshRenderer, pushed through the
    /// transform at the box's eight corners. Materials and property blocks store values in a list
    /// keyed by Shader.PropertyToID. Renderer.material and MeshFilter.mesh swap in a private copy
    /// of the shared object when first read.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        private readonly List<Material> _instances = new List<Material>();
        private MaterialPropertyBlock _block;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // Seen by an enabled camera at the last render pass (see RenderPass).
        internal bool visibleFlag;
        public bool isVisible { get { return visibleFlag && m_Enabled; } }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public int sortingLayerID
        {
            get { return SortingLayer.NameToID(m_SortingLayerName); }
            set { m_SortingLayerName = SortingLayer.IDToName(value); }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        // Like the engine: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                m_Materials[0] = OwnCopy(m_Materials[0]);
                return m_Materials[0];
            }
            set { sharedMaterial = value; }
        }

        private Material OwnCopy(Material shared)
        {
            if (shared == null) return null;
            foreach (Material m in _instances)
            {
                if (ReferenceEquals(m, shared)) return shared;
            }
            Material copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            _instances.Add(copy);
            return copy;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { _block = null; return; }
            _block = new MaterialPropertyBlock();
            _block.CopyFrom(properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (_block != null) dest.CopyFrom(_block);
        }

        // Size of what is drawn, in local units, centred on the transform.
        protected virtual Vector3 LocalDrawSize() { return Vector3.zero; }
        protected virtual Vector3 LocalDrawCenter() { return Vector3.zero; }

        public Bounds bounds { get { return WorldBounds(); } }

        protected virtual Bounds WorldBounds()
        {
            Transform t = transform;
            if (t == null) return new Bounds(Vector3.zero, Vector3.zero);
            Vector3 c = LocalDrawCenter();
            Vector3 e = LocalDrawSize() * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(t.TransformPoint(c + corner));
            }
            return b;
        }
    }

    public static class SortingLayer
    {
        private static readonly List<string> s_Names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            // An unknown name is added here as a new layer with the next index. Unity defines
            // sorting layers in project settings and does not create them on lookup.
            int i = s_Names.IndexOf(name);
            if (i < 0)
            {
                s_Names.Add(name);
                i = s_Names.Count - 1;
            }
            return i;
        }

        public static string IDToName(int id)
        {
            return id >= 0 && id < s_Names.Count ? s_Names[id] : "";
        }
    }

    public enum SpriteDrawMode { Simple = 0 }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private SpriteDrawMode m_DrawMode;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        protected override Vector3 LocalDrawSize()
        {
            if (m_DrawMode != SpriteDrawMode.Simple) return new Vector3(m_Size.x, m_Size.y, 0f);
            return m_Sprite == null ? Vector3.zero : m_Sprite.bounds.size;
        }
        protected override Vector3 LocalDrawCenter()
        {
            if (m_DrawMode != SpriteDrawMode.Simple || m_Sprite == null) return Vector3.zero;
            return m_Sprite.bounds.center;
        }
    }

    // A tk2d sprite on the object would build its mesh: what is drawn is the sprite's own bounds.
    public class MeshRenderer : Renderer
    {
        protected override Vector3 LocalDrawSize()
        {
            tk2dBaseSprite s = GetComponent<tk2dBaseSprite>();
            if (s != null) return s.GetBounds().size;
            MeshFilter f = GetComponent<MeshFilter>();
            return f == null || f.sharedMesh == null ? Vector3.zero : f.sharedMesh.bounds.size;
        }
        protected override Vector3 LocalDrawCenter()
        {
            tk2dBaseSprite s = GetComponent<tk2dBaseSprite>();
            if (s != null) return s.GetBounds().center;
            MeshFilter f = GetComponent<MeshFilter>();
            return f == null || f.sharedMesh == null ? Vector3.zero : f.sharedMesh.bounds.center;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        private bool _ownsMesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; _ownsMesh = false; } }

        // Like the engine: the first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    _ownsMesh = true;
                }
                else if (!_ownsMesh)
                {
                    Mesh copy = new Mesh(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    _ownsMesh = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; _ownsMesh = true; }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];
        public bool useWorldSpace = true;
        public float startWidth = 1f;
        public float endWidth = 1f;

        protected override Bounds WorldBounds()
        {
            if (m_Positions.Length == 0) return base.WorldBounds();
            Transform t = transform;
            Vector3 first = useWorldSpace || t == null ? m_Positions[0] : t.TransformPoint(m_Positions[0]);
            Bounds b = new Bounds(first, Vector3.zero);
            foreach (Vector3 p in m_Positions) b.Encapsulate(useWorldSpace || t == null ? p : t.TransformPoint(p));
            b.Expand(Math.Max(startWidth, endWidth));
            return b;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        private Shader() { }
        private Shader(string name) { this.name = name; }

        // Shaders are known by name; each name gives one shared Shader object.
        public static Shader Find(string name)
        {
            // Any non-null name gives a Shader in this stub, created on first request. Unity
            // returns null for a shader name it cannot find.
            if (name == null) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s))
            {
                s = new Shader(name);
                s_Shaders[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (name == null) name = "";
            int id;
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalTexture(string name, Texture value) { s_Globals[PropertyToID(name)] = value; }
    }

    // Named values shared by Material and MaterialPropertyBlock, kept in a serialized list so that
    // a copied material keeps them.
    [Serializable]
    internal struct ShaderProperty
    {
        public int id;
        public int kind; // 0 float, 1 colour or vector, 2 texture
        public float f;
        public Vector4 v;
        public Texture tex;
    }

    [Serializable]
    internal class ShaderValues
    {
        [SerializeField] private List<ShaderProperty> m_Props = new List<ShaderProperty>();

        private int Find(int id)
        {
            for (int i = 0; i < m_Props.Count; i++) if (m_Props[i].id == id) return i;
            return -1;
        }

        private void Put(ShaderProperty p)
        {
            int i = Find(p.id);
            if (i >= 0) m_Props[i] = p;
            else m_Props.Add(p);
        }

        public void CopyFrom(ShaderValues other)
        {
            foreach (ShaderProperty p in other.m_Props) Put(p);
        }

        public void Clear() { m_Props.Clear(); }
        public bool Has(int id) { return Find(id) >= 0; }

        public void SetFloat(int id, float value) { ShaderProperty p = new ShaderProperty(); p.id = id; p.kind = 0; p.f = value; Put(p); }
        public void SetVector(int id, Vector4 value) { ShaderProperty p = new ShaderProperty(); p.id = id; p.kind = 1; p.v = value; Put(p); }
        public void SetTexture(int id, Texture value) { ShaderProperty p = new ShaderProperty(); p.id = id; p.kind = 2; p.tex = value; Put(p); }

        public float GetFloat(int id)
        {
            int i = Find(id);
            return i >= 0 && m_Props[i].kind == 0 ? m_Props[i].f : 0f;
        }

        public Vector4 GetVector(int id)
        {
            int i = Find(id);
            return i >= 0 && m_Props[i].kind == 1 ? m_Props[i].v : Vector4.zero;
        }

        public Texture GetTexture(int id)
        {
            int i = Find(id);
            return i >= 0 && m_Props[i].kind == 2 ? m_Props[i].tex : null;
        }
    }

    public class MaterialPropertyBlock
    {
        internal readonly ShaderValues values = new ShaderValues();

        public void Clear() { values.Clear(); }
        internal void CopyFrom(MaterialPropertyBlock other) { values.CopyFrom(other.values); }

        public void SetFloat(string name, float value) { values.SetFloat(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { values.SetVector(nameID, value); }

        public Color GetColor(string name) { return values.GetVector(Shader.PropertyToID(name)); }
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private ShaderValues m_Values = new ShaderValues();
        [SerializeField] private List<string> m_Keywords = new List<string>();
        [SerializeField] private int m_RenderQueue = -1;

        private Material() : this((Shader)null) { }

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Values.CopyFrom(source.m_Values);
            m_Keywords.AddRange(source.m_Keywords);
            m_RenderQueue = source.m_RenderQueue;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        // Shaders are not read, so a property exists once something has set it.
        public bool HasProperty(string name) { return m_Values.Has(Shader.PropertyToID(name)); }

        public void SetFloat(string name, float value) { m_Values.SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Values.SetFloat(nameID, value); }
        public void SetColor(string name, Color value) { m_Values.SetVector(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_Values.SetVector(nameID, value); }
        public void SetTexture(string name, Texture value) { m_Values.SetTexture(Shader.PropertyToID(name), value); }

        public float GetFloat(string name) { return m_Values.GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return m_Values.GetFloat(nameID); }
        public Color GetColor(string name) { return m_Values.GetVector(Shader.PropertyToID(name)); }
        public Texture GetTexture(string name) { return m_Values.GetTexture(Shader.PropertyToID(name)); }
    }

    public class Mesh : Object
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private int[] m_Triangles = new int[0];
        [SerializeField] private Vector2[] m_Uv = new Vector2[0];
        [SerializeField] private Color[] m_Colors = new Color[0];
        [SerializeField] private Vector3[] m_Normals = new Vector3[0];
        [SerializeField] private Bounds m_Bounds;

        public Mesh() { name = ""; }

        internal Mesh(Mesh source)
        {
            name = source.name;
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Triangles = (int[])source.m_Triangles.Clone();
            m_Uv = (Vector2[])source.m_Uv.Clone();
            m_Colors = (Color[])source.m_Colors.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_Bounds = source.m_Bounds;
        }

        // Setting vertices recomputes the bounds, as the engine does.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }
        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            // Indices are not checked against the vertex count here, unlike Unity, which rejects a
            // triangle array that refers to vertices past the end with an error.
            set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }
        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            // Any length is stored here, whereas Unity reports an error when the uv array's length
            // differs from the vertex count.
            set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }
        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }
        public Color32[] colors32
        {
            get
            {
                Color32[] c = new Color32[m_Colors.Length];
                for (int i = 0; i < c.Length; i++) c[i] = m_Colors[i];
                return c;
            }
            set
            {
                Color[] c = new Color[value == null ? 0 : value.Length];
                for (int i = 0; i < c.Length; i++) c[i] = value[i];
                m_Colors = c;
            }
        }
        public void GetColors(List<Color32> colors)
        {
            colors.Clear();
            foreach (Color c in m_Colors) colors.Add(c);
        }
        public void SetColors(List<Color32> inColors)
        {
            Color[] c = new Color[inColors.Count];
            for (int i = 0; i < c.Length; i++) c[i] = inColors[i];
            m_Colors = c;
        }

        public Bounds bounds { get { return m_Bounds; } }

        public void Clear() { Clear(true); }
        /// <summary>
        /// keepVertexLayout is ignored in this stub, and every array is emptied either way. In
        /// Unity the flag decides whether the mesh's vertex attribute layout survives the clear.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_Uv = new Vector2[0];
            m_Colors = new Color[0];
            m_Normals = new Vector3[0];
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
            m_Bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
    }
}
