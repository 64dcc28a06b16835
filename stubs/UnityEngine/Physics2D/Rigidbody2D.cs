// Stand-in for the UnityEngine engine (2D rigid bodies); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A plain body: each fixed step Physics2D.Simulate moves it by its velocity (dynamic bodies get
    /// gravity and drag first) and pushes dynamic bodies out of solid colliders. Position and
    /// rotation are the transform's.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;
        [SerializeField] private RigidbodyInterpolation2D m_Interpolate;
        [SerializeField] private CollisionDetectionMode2D m_CollisionDetection;

        private Vector2 _velocity;
        private float _angularVelocity;
        private Vector2 _centerOfMass;

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(0.0001f, value); } }
        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = Math.Max(0f, value); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Math.Max(0f, value); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        /// <summary>Held only: positions are not interpolated between steps.</summary>
        public RigidbodyInterpolation2D interpolation { get { return m_Interpolate; } set { m_Interpolate = value; } }
        /// <summary>Held only: every body is moved in discrete steps.</summary>
        public CollisionDetectionMode2D collisionDetectionMode { get { return m_CollisionDetection; } set { m_CollisionDetection = value; } }

        public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }
        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }
        /// <summary>Held: the plain solver does not turn bodies on contact.</summary>
        public Vector2 centerOfMass { get { return _centerOfMass; } set { _centerOfMass = value; } }

        /// <summary>The transform's world position, read and written directly.</summary>
        public Vector2 position
        {
            get
            {
                Vector3 p = transform.position;
                return new Vector2(p.x, p.y);
            }
            set
            {
                Transform t = transform;
                t.position = new Vector3(value.x, value.y, t.position.z);
            }
        }

        /// <summary>Rotation about z in degrees.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        /// <summary>True when one of the colliders attached to this body touched those layers at the last step.</summary>
        public bool IsTouchingLayers(int layerMask)
        {
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
                if (c.attachedRigidbody == this && c.IsTouchingLayers(layerMask)) return true;
            return false;
        }

        // Called by Physics2D.Simulate: gravity and drag, then motion for the step.
        internal void Integrate(float dt)
        {
            if (m_BodyType == RigidbodyType2D.Static)
            {
                _velocity = Vector2.zero;
                _angularVelocity = 0f;
                return;
            }

            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                _velocity += Physics2D.gravity * (m_GravityScale * dt);
                _velocity *= 1f / (1f + dt * m_LinearDrag);
                _angularVelocity *= 1f / (1f + dt * m_AngularDrag);
            }

            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) _velocity.x = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) _velocity.y = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0) _angularVelocity = 0f;

            if (_velocity.x != 0f || _velocity.y != 0f) position = position + _velocity * dt;
            if (_angularVelocity != 0f) rotation = rotation + _angularVelocity * dt;
        }

        // Called by the solver: a contact took away the part of the velocity going into a surface.
        internal void RemoveVelocityInto(Vector2 normalIntoSurface)
        {
            float into = Vector2.Dot(_velocity, normalIntoSurface);
            if (into > 0f) _velocity -= normalIntoSurface * into;
        }
    }
}
