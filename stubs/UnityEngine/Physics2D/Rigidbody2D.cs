// Stand-in for the UnityEngine engine (2D rigid bodies); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A plain body: each fixed step Physics2D.Simulate moves it by its velocity (dynamic bodies get
    /// gravity, forces and drag first) and pushes dynamic bodies out of solid colliders. Position
    /// and rotation are the transform's.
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
        [SerializeField] private RigidbodySleepMode2D m_SleepingMode = RigidbodySleepMode2D.StartAwake;
        [SerializeField] private bool m_UseFullKinematicContacts;

        private Vector2 _velocity;
        private float _angularVelocity;
        private Vector2 _force;
        private Vector2 _centerOfMass;
        private bool _sleeping;
        private bool _hasMovePosition;
        private Vector2 _movePosition;
        private bool _hasMoveRotation;
        private float _moveRotation;

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(0.0001f, value); } }
        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = Math.Max(0f, value); } }
        public float linearDrag { get { return drag; } set { drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Math.Max(0f, value); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }

        public RigidbodyInterpolation2D interpolation { get { return m_Interpolate; } set { m_Interpolate = value; } }
        public CollisionDetectionMode2D collisionDetectionMode { get { return m_CollisionDetection; } set { m_CollisionDetection = value; } }
        public RigidbodySleepMode2D sleepMode { get { return m_SleepingMode; } set { m_SleepingMode = value; } }
        public bool useFullKinematicContacts { get { return m_UseFullKinematicContacts; } set { m_UseFullKinematicContacts = value; } }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; _sleeping = false; }
        }

        public float angularVelocity
        {
            get { return _angularVelocity; }
            set { _angularVelocity = value; _sleeping = false; }
        }

        public Vector2 centerOfMass { get { return _centerOfMass; } set { _centerOfMass = value; } }

        public Vector2 worldCenterOfMass
        {
            get
            {
                Vector3 p = transform.TransformPoint(new Vector3(_centerOfMass.x, _centerOfMass.y, 0f));
                return new Vector2(p.x, p.y);
            }
        }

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

        /// <summary>Moves the body to the position during the next physics step.</summary>
        public void MovePosition(Vector2 position)
        {
            _movePosition = position;
            _hasMovePosition = true;
        }

        public void MoveRotation(float angle)
        {
            _moveRotation = angle;
            _hasMoveRotation = true;
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        /// <summary>Force is applied over the next step; impulse changes velocity at once. Dynamic bodies only.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity = _velocity + force / m_Mass;
            else _force += force;
            _sleeping = false;
        }

        public bool IsSleeping() { return _sleeping; }
        public void Sleep() { _sleeping = true; }
        public void WakeUp() { _sleeping = false; }

        /// <summary>The colliders attached to this body (on it or its children, not under another body).</summary>
        internal List<Collider2D> AttachedColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
                if (c.attachedRigidbody == this) list.Add(c);
            return list;
        }

        public bool IsTouching(Collider2D collider)
        {
            foreach (Collider2D c in AttachedColliders())
                if (Physics2D.IsTouching(c, collider)) return true;
            return false;
        }

        public bool IsTouchingLayers()
        {
            return IsTouchingLayers(Physics2D.AllLayers);
        }

        public bool IsTouchingLayers(int layerMask)
        {
            foreach (Collider2D c in AttachedColliders())
                if (c.IsTouchingLayers(layerMask)) return true;
            return false;
        }

        // Called by Physics2D.Simulate: forces, gravity, drag, then motion for the step.
        internal void Integrate(float dt)
        {
            if (m_BodyType == RigidbodyType2D.Static)
            {
                _velocity = Vector2.zero;
                _angularVelocity = 0f;
                _force = Vector2.zero;
                _hasMovePosition = _hasMoveRotation = false;
                return;
            }

            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                _velocity += (Physics2D.gravity * m_GravityScale + _force / m_Mass) * dt;
                _velocity *= 1f / (1f + dt * m_LinearDrag);
                _angularVelocity *= 1f / (1f + dt * m_AngularDrag);
            }
            _force = Vector2.zero;

            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) _velocity.x = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) _velocity.y = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0) _angularVelocity = 0f;

            Vector2 pos = position;
            Vector2 newPos = pos + _velocity * dt;
            if (_hasMovePosition)
            {
                newPos = _movePosition;
                _hasMovePosition = false;
            }
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) newPos.x = pos.x;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) newPos.y = pos.y;
            if (newPos != pos) position = newPos;

            if (_hasMoveRotation)
            {
                if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) == 0) rotation = _moveRotation;
                _hasMoveRotation = false;
            }
            else if (_angularVelocity != 0f)
            {
                rotation = rotation + _angularVelocity * dt;
            }
        }

        // Called by the solver: a contact took away the part of the velocity going into a surface.
        internal void RemoveVelocityInto(Vector2 normalIntoSurface)
        {
            float into = Vector2.Dot(_velocity, normalIntoSurface);
            if (into > 0f) _velocity -= normalIntoSurface * into;
        }
    }
}
