// Stand-in for the UnityEngine engine (2D physics value types and settings enums); not the engine's code.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }

    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1 }

    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    public enum CapsuleDirection2D { Vertical = 0 }

    /// <summary>One hit of a ray, line or shape cast.</summary>
    public struct RaycastHit2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal float m_Distance;
        internal float m_Fraction;
        internal Collider2D m_Collider;

        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public float fraction { get { return m_Fraction; } }
        public Collider2D collider { get { return m_Collider; } }
    }

    /// <summary>One contact of a collision, seen from the collider that receives it.</summary>
    public struct ContactPoint2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal Collider2D m_Collider;

        public Vector2 point { get { return m_Point; } }
        /// <summary>Points from the incoming collider towards the receiving one.</summary>
        public Vector2 normal { get { return m_Normal; } }
        /// <summary>The incoming collider.</summary>
        public Collider2D collider { get { return m_Collider; } }
    }

    /// <summary>What OnCollisionEnter2D/Stay2D/Exit2D receive: "collider" is the incoming one.</summary>
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Rigidbody2D m_Rigidbody;
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];

        public Collider2D collider { get { return m_Collider; } }
        public Rigidbody2D rigidbody { get { return m_Rigidbody; } }
        /// <summary>Empty on exit.</summary>
        public ContactPoint2D[] contacts { get { return (ContactPoint2D[])m_Contacts.Clone(); } }
    }

    /// <summary>
    /// Filter for the query overloads that take one (held in scenes as a field). A default filter
    /// leaves triggers out and takes every layer.
    /// </summary>
    [Serializable]
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        internal bool FiltersOut(Collider2D collider)
        {
            if (!useTriggers && collider.isTrigger) return true;
            return useLayerMask && (((int)layerMask) & (1 << collider.gameObject.layer)) == 0;
        }

        internal static ContactFilter2D FromMask(int mask, bool hitTriggers)
        {
            ContactFilter2D filter = new ContactFilter2D();
            filter.useTriggers = hitTriggers;
            filter.useLayerMask = true;
            filter.layerMask = mask;
            return filter;
        }
    }
}
