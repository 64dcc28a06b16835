// Stand-in for the UnityEngine engine (2D physics value types and settings enums); not the engine's code.
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }

    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }

    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }

    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

    public enum SimulationMode2D { FixedUpdate = 0, Update = 1, Script = 2 }

    /// <summary>Friction and bounciness held for colliders; the plain solver does not use them.</summary>
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    /// <summary>One hit of a ray, line or shape cast.</summary>
    public struct RaycastHit2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal Vector2 m_Centroid;
        internal float m_Distance;
        internal float m_Fraction;
        internal Collider2D m_Collider;

        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
        public Vector2 centroid { get { return m_Centroid; } set { m_Centroid = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public float fraction { get { return m_Fraction; } set { m_Fraction = value; } }
        public Collider2D collider { get { return m_Collider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        public Transform transform
        {
            get
            {
                Rigidbody2D body = rigidbody;
                if (body != null) return body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    /// <summary>One contact of a collision, seen from the collider that receives it (otherCollider).</summary>
    public struct ContactPoint2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal Vector2 m_RelativeVelocity;
        internal float m_Separation;
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;

        public Vector2 point { get { return m_Point; } }
        /// <summary>Points from the incoming collider towards the receiving one.</summary>
        public Vector2 normal { get { return m_Normal; } }
        public float separation { get { return m_Separation; } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null; } }
        public bool enabled { get { return true; } }
    }

    /// <summary>What OnCollisionEnter2D/Stay2D/Exit2D receive: "collider" is the incoming one.</summary>
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;
        internal Rigidbody2D m_Rigidbody;
        internal Rigidbody2D m_OtherRigidbody;
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];
        internal Vector2 m_RelativeVelocity;
        internal bool m_Enabled = true;

        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Rigidbody; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherRigidbody; } }

        public GameObject gameObject
        {
            get
            {
                if (m_Rigidbody != null) return m_Rigidbody.gameObject;
                return m_Collider != null ? m_Collider.gameObject : null;
            }
        }

        public Transform transform
        {
            get
            {
                GameObject go = gameObject;
                return go != null ? go.transform : null;
            }
        }

        public ContactPoint2D[] contacts { get { return (ContactPoint2D[])m_Contacts.Clone(); } }
        public int contactCount { get { return m_Contacts.Length; } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        public bool enabled { get { return m_Enabled; } }

        public ContactPoint2D GetContact(int index)
        {
            if (index < 0 || index >= m_Contacts.Length) throw new ArgumentOutOfRangeException("index");
            return m_Contacts[index];
        }

        public int GetContacts(ContactPoint2D[] contacts)
        {
            int count = Math.Min(contacts.Length, m_Contacts.Length);
            Array.Copy(m_Contacts, contacts, count);
            return count;
        }
    }

    /// <summary>Filter for the query overloads that take one; a default filter leaves triggers out.</summary>
    [Serializable]
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public bool useDepth;
        public bool useOutsideDepth;
        public bool useNormalAngle;
        public bool useOutsideNormalAngle;
        public LayerMask layerMask;
        public float minDepth;
        public float maxDepth;
        public float minNormalAngle;
        public float maxNormalAngle;

        public bool isFiltering
        {
            get { return !useTriggers || useLayerMask || useDepth || useNormalAngle; }
        }

        public ContactFilter2D NoFilter()
        {
            useTriggers = true;
            useLayerMask = false;
            layerMask = -1;
            useDepth = false;
            useOutsideDepth = false;
            minDepth = float.NegativeInfinity;
            maxDepth = float.PositiveInfinity;
            useNormalAngle = false;
            useOutsideNormalAngle = false;
            minNormalAngle = 0f;
            maxNormalAngle = 359.9999f;
            return this;
        }

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        public void ClearLayerMask() { useLayerMask = false; }

        public void SetDepth(float minDepth, float maxDepth)
        {
            this.minDepth = minDepth;
            this.maxDepth = maxDepth;
            useDepth = true;
        }

        public void ClearDepth() { useDepth = false; }

        public void SetNormalAngle(float minNormalAngle, float maxNormalAngle)
        {
            this.minNormalAngle = minNormalAngle;
            this.maxNormalAngle = maxNormalAngle;
            useNormalAngle = true;
        }

        public void ClearNormalAngle() { useNormalAngle = false; }

        public bool IsFilteringTrigger(Collider2D collider) { return !useTriggers && collider.isTrigger; }

        public bool IsFilteringLayerMask(GameObject obj) { return useLayerMask && (((int)layerMask) & (1 << obj.layer)) == 0; }

        public bool IsFilteringDepth(GameObject obj)
        {
            if (!useDepth) return false;
            float z = obj.transform.position.z;
            bool inside = z >= Mathf.Min(minDepth, maxDepth) && z <= Mathf.Max(minDepth, maxDepth);
            return useOutsideDepth ? inside : !inside;
        }

        public bool IsFilteringNormalAngle(Vector2 normal)
        {
            if (!useNormalAngle) return false;
            float angle = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
            if (angle < 0f) angle += 360f;
            float lo = minNormalAngle, hi = maxNormalAngle;
            bool inside = lo <= hi ? (angle >= lo && angle <= hi) : (angle >= lo || angle <= hi);
            return useOutsideNormalAngle ? inside : !inside;
        }

        internal static ContactFilter2D FromMask(int mask, bool hitTriggers)
        {
            ContactFilter2D filter = new ContactFilter2D().NoFilter();
            filter.useTriggers = hitTriggers;
            filter.SetLayerMask(mask);
            return filter;
        }
    }

    /// <summary>Result of Collider2D.Distance: separation between two colliders (negative when overlapping).</summary>
    public struct ColliderDistance2D
    {
        public Vector2 pointA;
        public Vector2 pointB;
        public Vector2 normal;
        public float distance;
        public bool isValid;
        public bool isOverlapped { get { return distance < 0f; } }
    }
}
