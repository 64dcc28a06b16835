// Stand-in for the UnityEngine engine (CullingGroup, BoundingSphere); not the engine's code.
// Visibility is worked out on request against the target camera's view.
using System;

namespace UnityEngine
{
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public class CullingGroup : IDisposable
    {
        public Camera targetCamera;
        public bool enabled = true;
        private BoundingSphere[] _spheres = new BoundingSphere[0];
        private int _count;

        public void SetBoundingSpheres(BoundingSphere[] array) { _spheres = array ?? new BoundingSphere[0]; }
        public void SetBoundingSphereCount(int count) { _count = count; }
        public void Dispose() { _spheres = new BoundingSphere[0]; _count = 0; targetCamera = null; }

        public bool IsVisible(int index)
        {
            if (!enabled || index < 0 || index >= _count || index >= _spheres.Length) return false;
            Camera cam = targetCamera;
            if (cam == null || !cam.enabled) return false;
            BoundingSphere s = _spheres[index];
            Vector3 v = cam.WorldToViewportPoint(s.position);
            if (v.z + s.radius < cam.nearClipPlane || v.z - s.radius > cam.farClipPlane) return false;
            // Size of one viewport unit in world units at the sphere's distance.
            float d = Math.Max(v.z, cam.nearClipPlane);
            Vector3 w0 = cam.ViewportToWorldPoint(new Vector3(0f, 0f, d));
            float unitX = Vector3.Distance(w0, cam.ViewportToWorldPoint(new Vector3(1f, 0f, d)));
            float unitY = Vector3.Distance(w0, cam.ViewportToWorldPoint(new Vector3(0f, 1f, d)));
            float rx = unitX > 0f ? s.radius / unitX : 0f;
            float ry = unitY > 0f ? s.radius / unitY : 0f;
            return v.x + rx >= 0f && v.x - rx <= 1f && v.y + ry >= 0f && v.y - ry <= 1f;
        }
    }
}
