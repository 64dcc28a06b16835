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

    /// <summary>Friction and bounciness held for colliders; the plain solver does not use them.</summary>
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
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

        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
        public Vector2 centroid { get { return m_Centroid; } }
        public float distance { get { return m_Distance; } }
        public float fraction { get { return m_Fraction; } }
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
        internal float m_Separation;
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;

        public Vector2 point { get { return m_Point; } }
        /// <summary>Points from the incoming collider towards the receiving one.</summary>
        public Vector2 normal { get { return m_Normal; } }
        public float separation { get { return m_Separation; } }
        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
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
        public bool useNormalAngle;
        public LayerMask layerMask;
        public float minNormalAngle;
        public float maxNormalAngle;

        public ContactFilter2D NoFilter()
        {
            useTriggers = true;
            useLayerMask = false;
            layerMask = -1;
            useNormalAngle = false;
            minNormalAngle = 0f;
            maxNormalAngle = 359.9999f;
            return this;
        }

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        internal bool FiltersOut(Collider2D collider)
        {
            if (!useTriggers && collider.isTrigger) return true;
            return useLayerMask && (((int)layerMask) & (1 << collider.gameObject.layer)) == 0;
        }

        internal bool FiltersOutNormal(Vector2 normal)
        {
            if (!useNormalAngle) return false;
            float angle = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
            if (angle < 0f) angle += 360f;
            return minNormalAngle <= maxNormalAngle
                ? angle < minNormalAngle || angle > maxNormalAngle
                : angle < minNormalAngle && angle > maxNormalAngle;
        }

        internal static ContactFilter2D FromMask(int mask, bool hitTriggers)
        {
            ContactFilter2D filter = new ContactFilter2D().NoFilter();
            filter.useTriggers = hitTriggers;
            filter.SetLayerMask(mask);
            return filter;
        }
    }
}
