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
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; ShapeChanged(); } }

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

        // World pieces are kept until the transform's world placement or a shape setting changes.
        // Callers only read them.
        private List<ShapePart> _parts;
        private Vector3 _partsPosition, _partsScale;
        private Quaternion _partsRotation;
        private int _partsVersion = -1;
        private int _shapeVersion;

        internal void ShapeChanged() { _shapeVersion++; }

        internal List<ShapePart> GetParts()
        {
            if (gameObject == null) return new List<ShapePart>();
            Transform t = transform;
            Vector3 p = t.position, sc = t.lossyScale;
            Quaternion r = t.rotation;
            if (_parts != null && _partsVersion == _shapeVersion &&
                p.x == _partsPosition.x && p.y == _partsPosition.y && p.z == _partsPosition.z &&
                sc.x == _partsScale.x && sc.y == _partsScale.y && sc.z == _partsScale.z &&
                r.x == _partsRotation.x && r.y == _partsRotation.y && r.z == _partsRotation.z && r.w == _partsRotation.w)
            {
                return _parts;
            }
            List<ShapePart> parts = new List<ShapePart>(1);
            BuildParts(parts);
            _parts = parts;
            _partsPosition = p;
            _partsScale = sc;
            _partsRotation = r;
            _partsVersion = _shapeVersion;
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

        public bool IsTouchingLayers()
        {
            return IsTouchingLayers(Physics2D.AllLayers);
        }

        /// <summary>True when the last physics step found this collider in contact (trigger or not) with one on those layers.</summary>
        public bool IsTouchingLayers(int layerMask)
        {
            foreach (Collider2D other in Physics2D.TouchingList(this))
                if ((layerMask & (1 << other.gameObject.layer)) != 0) return true;
            return false;
        }

        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true)
        {
            ContactFilter2D filter = ContactFilter2D.FromMask(Physics2D.GetLayerCollisionMask(gameObject.layer), Physics2D.queriesHitTriggers);
            return Cast(direction, filter, results, distance, ignoreSiblingColliders);
        }

        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true)
        {
            if (!IsLive) return 0;
            List<RaycastHit2D> hits = Physics2D.CastParts(GetParts(), direction, distance, contactFilter, this, ignoreSiblingColliders);
            return Physics2D.CopyResults(hits, results);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size { get { return m_Size; } set { m_Size = value; ShapeChanged(); } }

        internal override void BuildParts(List<ShapePart> parts)
        {
            Vector2 h = m_Size * 0.5f;
            Vector2 o = offset;
            Vector2[] corners =
            {
                WorldPoint(o + new Vector2(-h.x, -h.y)), WorldPoint(o + new Vector2(h.x, -h.y)),
                WorldPoint(o + new Vector2(h.x, h.y)), WorldPoint(o + new Vector2(-h.x, h.y))
            };
            parts.Add(new ShapePart(corners, 0f));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; ShapeChanged(); } }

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

        public Vector2 size { get { return m_Size; } set { m_Size = value; ShapeChanged(); } }
        /// <summary>
        /// Unlike Unity, where a CapsuleCollider2D's direction can also be set, this stub only
        /// reads it, so a capsule keeps the direction it was serialized with.
        /// </summary>
        public CapsuleDirection2D direction { get { return m_Direction; } }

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
        [SerializeField] private Vector2[] m_Points = new Vector2[0];

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; ShapeChanged(); }
        }

        internal override void BuildParts(List<ShapePart> parts)
        {
            if (m_Points.Length == 0) return;
            Vector2[] world = new Vector2[m_Points.Length];
            for (int i = 0; i < m_Points.Length; i++) world[i] = WorldPoint(m_Points[i] + offset);
            Shapes2D.AddPolygon(parts, world, 0f);
        }
    }
}
