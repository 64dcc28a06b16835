// Stand-in for the UnityEngine engine (Camera); not the engine's code.
// Nothing is drawn, but the projection arithmetic between world, viewport and screen is real.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum TransparencySortMode { Default = 0 }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask = -1;
        public float depth;
        public RenderTexture targetTexture;
        public TransparencySortMode transparencySortMode = TransparencySortMode.Default;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        // Enabled cameras on active objects, by depth.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled) list.Add(c);
                }
                List<Camera> sorted = new List<Camera>();
                foreach (Camera c in list)
                {
                    int at = sorted.Count;
                    while (at > 0 && sorted[at - 1].depth > c.depth) at--;
                    sorted.Insert(at, c);
                }
                return sorted.ToArray();
            }
        }

        private float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth, h = TargetHeight;
                float x0 = Mathf.Clamp01(rect.xMin) * w, x1 = Mathf.Clamp01(rect.xMax) * w;
                float y0 = Mathf.Clamp01(rect.yMin) * h, y1 = Mathf.Clamp01(rect.yMax) * h;
                return new Rect(x0, y0, x1 - x0, y1 - y0);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        /// <summary>
        /// Read-only here: width over height of pixelRect, or 1 when that height is zero. Unity's
        /// Camera.aspect can also be set, and the set ratio then holds until ResetAspect is called.
        /// </summary>
        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        // Nothing is drawn; the camera's scripts get their render messages (see RenderPass).
        public void Render() { RenderPass.RenderCamera(this); }

        private RenderTexture _frame;

        internal RenderTexture FrameTexture()
        {
            int w = Math.Max(1, pixelWidth), h = Math.Max(1, pixelHeight);
            if (_frame == null || _frame.width != w || _frame.height != h) _frame = new RenderTexture(w, h, 24);
            return _frame;
        }

        // Whether any part of the world-space box is inside this camera's view.
        internal bool Sees(Bounds b)
        {
            Vector3 mn = b.min, mx = b.max;
            float x0 = float.PositiveInfinity, x1 = float.NegativeInfinity;
            float y0 = float.PositiveInfinity, y1 = float.NegativeInfinity;
            float z0 = float.PositiveInfinity, z1 = float.NegativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z);
                Vector3 v = WorldToViewportPoint(corner);
                x0 = Math.Min(x0, v.x); x1 = Math.Max(x1, v.x);
                y0 = Math.Min(y0, v.y); y1 = Math.Max(y1, v.y);
                z0 = Math.Min(z0, v.z); z1 = Math.Max(z1, v.z);
            }
            if (z1 < nearClipPlane || z0 > farClipPlane) return false;
            return x1 >= 0f && x0 <= 1f && y1 >= 0f && y0 <= 1f;
        }

        // Half extents of the view at the given distance in front of the camera.
        private Vector2 HalfExtents(float distance)
        {
            float halfH = orthographic ? orthographicSize : Math.Abs(distance) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfH * aspect, halfH);
        }

        private Vector3 CamPosition { get { return transform != null ? transform.position : Vector3.zero; } }
        private Quaternion CamRotation { get { return transform != null ? transform.rotation : Quaternion.identity; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(CamRotation) * (position - CamPosition);
            float d = local.z;
            if (!orthographic && Math.Abs(d) < 1e-6f) d = 1e-6f;
            Vector2 half = HalfExtents(d);
            float vx = half.x != 0f ? local.x / (2f * half.x) + 0.5f : 0.5f;
            float vy = half.y != 0f ? local.y / (2f * half.y) + 0.5f : 0.5f;
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return CamPosition + CamRotation * local;
        }
    }

    // The frame's render step, run by the frame loop once per frame after LateUpdate: renderers
    // are culled against the enabled cameras (OnBecameVisible / OnBecameInvisible go to their
    // objects), then each camera, by depth, sends OnPreCull, OnPreRender, OnRenderImage and
    // OnPostRender to the enabled scripts on its object. No pixels are produced.
    internal static class RenderPass
    {
        private static HashSet<Renderer> s_Visible = new HashSet<Renderer>();

        internal static void Run()
        {
            Camera[] cameras = Camera.allCameras;
            Cull(cameras);
            // Cameras drawing into textures go first, then those drawing to the screen.
            foreach (Camera c in cameras)
            {
                if (c != null && c.enabled && c.targetTexture != null) RenderCamera(c);
            }
            foreach (Camera c in cameras)
            {
                if (c != null && c.enabled && c.targetTexture == null) RenderCamera(c);
            }
        }

        private static void Cull(Camera[] cameras)
        {
            HashSet<Renderer> now = new HashSet<Renderer>();
            foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
            {
                if (!r.enabled || r.gameObject == null || !r.gameObject.activeInHierarchy) continue;
                Bounds b = r.bounds;
                int layerBit = 1 << r.gameObject.layer;
                foreach (Camera c in cameras)
                {
                    if ((c.cullingMask & layerBit) != 0 && c.Sees(b))
                    {
                        now.Add(r);
                        break;
                    }
                }
            }
            HashSet<Renderer> before = s_Visible;
            s_Visible = now;
            foreach (Renderer r in before)
            {
                if (now.Contains(r)) continue;
                r.visibleFlag = false;
                if (r != null && r.gameObject != null) r.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
            }
            foreach (Renderer r in now)
            {
                if (before.Contains(r)) continue;
                r.visibleFlag = true;
                r.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static void RenderCamera(Camera camera)
        {
            if (camera == null || camera.gameObject == null) return;
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (MonoBehaviour m in camera.GetComponents<MonoBehaviour>())
            {
                if (m != null && m.enabled) scripts.Add(m);
            }
            foreach (MonoBehaviour m in scripts) Messages.Send(m, "OnPreCull");
            foreach (MonoBehaviour m in scripts) Messages.Send(m, "OnPreRender");

            // Image effects, chained: each gets the previous one's output.
            List<KeyValuePair<MonoBehaviour, MethodInfo>> effects = new List<KeyValuePair<MonoBehaviour, MethodInfo>>();
            foreach (MonoBehaviour m in scripts)
            {
                MethodInfo method = FindOnRenderImage(m.GetType());
                if (method != null && m.enabled) effects.Add(new KeyValuePair<MonoBehaviour, MethodInfo>(m, method));
            }
            RenderTexture source = camera.FrameTexture();
            for (int i = 0; i < effects.Count; i++)
            {
                bool last = i == effects.Count - 1;
                RenderTexture dest = last ? camera.targetTexture : RenderTexture.GetTemporary(source.width, source.height, 0, source.format);
                try
                {
                    effects[i].Value.Invoke(effects[i].Key, new object[] { source, dest });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, effects[i].Key);
                }
                if (!last) source = dest;
            }

            foreach (MonoBehaviour m in scripts) Messages.Send(m, "OnPostRender");
        }

        private static readonly Dictionary<Type, MethodInfo> s_Effects = new Dictionary<Type, MethodInfo>();

        private static MethodInfo FindOnRenderImage(Type type)
        {
            MethodInfo found;
            if (s_Effects.TryGetValue(type, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != "OnRenderImage") continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 2 && ps[0].ParameterType == typeof(RenderTexture) && ps[1].ParameterType == typeof(RenderTexture))
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Effects[type] = found;
            return found;
        }
    }
}
