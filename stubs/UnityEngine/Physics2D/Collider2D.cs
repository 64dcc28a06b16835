// Stand-in for the UnityEngine engine (2D colliders); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of the 2D colliders. The world shape comes from offset, the shape's own sizes and the
    /// transform (TransformPoint, so position, rotation and lossyScale all apply).
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private bool m_UsedByEffector;
        [SerializeField] private bool m_UsedByComposite;
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private PhysicsMaterial2D m_Material;
        [SerializeField] private float m_Density = 1f;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public bool usedByEffector { get { return m_UsedByEffector; } set { m_UsedByEffector = value; } }
        public bool usedByComposite { get { return m_UsedByComposite; } set { m_UsedByComposite = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        public float density { get { return m_Density; } set { m_Density = value; } }
        public float friction { get { return m_Material != null ? m_Material.friction : 0.4f; } }
        public float bounciness { get { return m_Material != null ? m_Material.bounciness : 0f; } }

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return gameObject != null ? GetComponentInParent<Rigidbody2D>() : null; }
        }

        // The core sends these as the collider or its object switches on and off.
        private void OnEnable() { Physics2D.Register(this); }
        private void OnDisable()
        {
            Physics2D.Unregister(this);
            Physics2D.EndContacts(this);
        }

        /// <summary>Adds this collider's convex world-space pieces.</summary>
        internal abstract void BuildParts(List<ShapePart> parts);

        internal List<ShapePart> GetParts()
        {
            List<ShapePart> parts = new List<ShapePart>(1);
            if (gameObject != null) BuildParts(parts);
            return parts;
        }

        internal Vector2 WorldPoint(Vector2 local)
        {
            Vector3 p = transform.TransformPoint(new Vector3(local.x, local.y, 0f));
            return new Vector2(p.x, p.y);
        }

        internal Vector2 AbsScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        /// <summary>Colliders take part in queries and contacts while enabled on an active object, unless their body is not simulated.</summary>
        internal bool IsLive
        {
            get
            {
                if (this == null || !isActiveAndEnabled) return false;
                Rigidbody2D body = attachedRigidbody;
                return body == null || body.simulated;
            }
        }

        public Bounds bounds
        {
            get
            {
                if (this == null || !isActiveAndEnabled) return new Bounds(Vector3.zero, Vector3.zero);
                List<ShapePart> parts = GetParts();
                if (parts.Count == 0) return new Bounds(transform.position, Vector3.zero);
                Vector2 min, max;
                Physics2D.PartsBounds(parts, out min, out max);
                Vector2 c = (min + max) * 0.5f;
                Vector2 size = max - min;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            if (!IsLive) return false;
            foreach (ShapePart part in GetParts())
                if (Shapes2D.ContainsPoint(part, point)) return true;
            return false;
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 best = position;
            float bestD = float.MaxValue;
            foreach (ShapePart part in GetParts())
            {
                Vector2 c = Shapes2D.ClosestPoint(part, position);
                float d = (c - position).sqrMagnitude;
                if (d < bestD) { bestD = d; best = c; }
            }
            return best;
        }

        public ColliderDistance2D Distance(Collider2D collider)
        {
            ColliderDistance2D result = new ColliderDistance2D();
            if (collider == null || collider == this) return result;
            float sep; Vector2 n; Vector2 pa, pb;
            if (!Physics2D.Separation(GetParts(), collider.GetParts(), out sep, out n, out pa, out pb)) return result;
            result.isValid = true;
            result.distance = sep;
            result.normal = n;
            result.pointA = pa;
            result.pointB = pb;
            return result;
        }

        /// <summary>True when the last physics step found this collider in contact with the other (trigger or not).</summary>
        public bool IsTouching(Collider2D collider)
        {
            return Physics2D.IsTouching(this, collider);
        }

        public bool IsTouching(Collider2D collider, ContactFilter2D contactFilter)
        {
            return Physics2D.IsTouching(this, collider) && !Physics2D.FilteredOut(collider, contactFilter);
        }

        public bool IsTouching(ContactFilter2D contactFilter)
        {
            foreach (Collider2D other in Physics2D.TouchingList(this))
                if (!Physics2D.FilteredOut(other, contactFilter)) return true;
            return false;
        }

        public bool IsTouchingLayers()
        {
            return IsTouchingLayers(Physics2D.AllLayers);
        }

        public bool IsTouchingLayers(int layerMask)
        {
            foreach (Collider2D other in Physics2D.TouchingList(this))
                if ((layerMask & (1 << other.gameObject.layer)) != 0) return true;
            return false;
        }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            List<Collider2D> found = Physics2D.OverlapParts(GetParts(), contactFilter, this);
            return Physics2D.CopyResults(found, results);
        }

        public int Cast(Vector2 direction, RaycastHit2D[] results)
        {
            return Cast(direction, results, float.PositiveInfinity, true);
        }

        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance)
        {
            return Cast(direction, results, distance, true);
        }

        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance, bool ignoreSiblingColliders)
        {
            ContactFilter2D filter = ContactFilter2D.FromMask(Physics2D.GetLayerCollisionMask(gameObject.layer), Physics2D.queriesHitTriggers);
            return Cast(direction, filter, results, distance, ignoreSiblingColliders);
        }

        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results)
        {
            return Cast(direction, contactFilter, results, float.PositiveInfinity, true);
        }

        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
        {
            return Cast(direction, contactFilter, results, distance, true);
        }

        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance, bool ignoreSiblingColliders)
        {
            if (!IsLive) return 0;
            List<RaycastHit2D> hits = Physics2D.CastParts(GetParts(), direction, distance, contactFilter, this, ignoreSiblingColliders);
            return Physics2D.CopyResults(hits, results);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);
        [SerializeField] private float m_EdgeRadius;
        [SerializeField] private bool m_AutoTiling;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public float edgeRadius { get { return m_EdgeRadius; } set { m_EdgeRadius = value; } }
        public bool autoTiling { get { return m_AutoTiling; } set { m_AutoTiling = value; } }

        internal override void BuildParts(List<ShapePart> parts)
        {
            Vector2 h = m_Size * 0.5f;
            Vector2 o = offset;
            Vector2[] corners =
            {
                WorldPoint(o + new Vector2(-h.x, -h.y)), WorldPoint(o + new Vector2(h.x, -h.y)),
                WorldPoint(o + new Vector2(h.x, h.y)), WorldPoint(o + new Vector2(-h.x, h.y))
            };
            Vector2 s = AbsScale;
            parts.Add(new ShapePart(corners, m_EdgeRadius * Math.Max(s.x, s.y)));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override void BuildParts(List<ShapePart> parts)
        {
            Vector2 s = AbsScale;
            parts.Add(new ShapePart(new[] { WorldPoint(offset) }, m_Radius * Math.Max(s.x, s.y)));
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(0.5f, 1f);
        [SerializeField] private CapsuleDirection2D m_Direction = CapsuleDirection2D.Vertical;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public CapsuleDirection2D direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override void BuildParts(List<ShapePart> parts)
        {
            Vector2 s = AbsScale;
            Vector2 worldSize = new Vector2(m_Size.x * s.x, m_Size.y * s.y);
            Vector2 center = WorldPoint(offset);
            Vector2 up = WorldPoint(offset + Vector2.up) - center;
            float angle = Mathf.Atan2(up.y, up.x) * Mathf.Rad2Deg - 90f;
            if (up.sqrMagnitude < 1e-12f) angle = 0f;
            parts.Add(Shapes2D.Capsule(center, worldSize, m_Direction, angle));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private Vector2[][] m_Paths = new Vector2[][] { new Vector2[0] };

        public Vector2[] points
        {
            get { return (Vector2[])m_Paths[0].Clone(); }
            set { SetPath(0, value); }
        }

        public int pathCount
        {
            get { return m_Paths.Length; }
            set
            {
                int count = Math.Max(1, value);
                Vector2[][] paths = new Vector2[count][];
                for (int i = 0; i < count; i++) paths[i] = i < m_Paths.Length ? m_Paths[i] : new Vector2[0];
                m_Paths = paths;
            }
        }

        public Vector2[] GetPath(int index) { return (Vector2[])m_Paths[index].Clone(); }

        public void SetPath(int index, Vector2[] points)
        {
            // A new outer array each time, so copies made by Instantiate never share a change.
            Vector2[][] paths = (Vector2[][])m_Paths.Clone();
            paths[index] = points != null ? (Vector2[])points.Clone() : new Vector2[0];
            m_Paths = paths;
        }

        public int GetTotalPointCount()
        {
            int n = 0;
            foreach (Vector2[] path in m_Paths) n += path.Length;
            return n;
        }

        internal override void BuildParts(List<ShapePart> parts)
        {
            foreach (Vector2[] path in m_Paths)
            {
                if (path == null || path.Length == 0) continue;
                Vector2[] world = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) world[i] = WorldPoint(path[i] + offset);
                Shapes2D.AddPolygon(parts, world, 0f);
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        [SerializeField] private float m_EdgeRadius;

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public int pointCount { get { return m_Points.Length; } }
        public int edgeCount { get { return Math.Max(0, m_Points.Length - 1); } }
        public float edgeRadius { get { return m_EdgeRadius; } set { m_EdgeRadius = value; } }

        internal override void BuildParts(List<ShapePart> parts)
        {
            Vector2 s = AbsScale;
            float r = m_EdgeRadius * Math.Max(s.x, s.y);
            if (m_Points.Length == 1) parts.Add(new ShapePart(new[] { WorldPoint(m_Points[0] + offset) }, r));
            for (int i = 0; i + 1 < m_Points.Length; i++)
                parts.Add(new ShapePart(new[] { WorldPoint(m_Points[i] + offset), WorldPoint(m_Points[i + 1] + offset) }, r));
        }
    }
}
