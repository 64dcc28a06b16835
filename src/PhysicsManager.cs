/*
 * Drives a character's rigidbody velocity with its own gravity, modifier scaling and an additive
 * external force, and reports ground, wall and ceiling contact through sensor colliders. The
 * velocity setters and impulses scale by the registered PhysicsModifier list, may cap the change
 * per frame, then add the external force. FixedUpdate applies gravity and records the pre-physics
 * velocity. With the after-physics option, a coroutine runs after each physics step to reshape the
 * collision response and then fire the grounded event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RigidbodyProxy
{
    PhysicsManager _manager;
    Rigidbody2D _rigidbody;

    public RigidbodyProxy(PhysicsManager manager, Rigidbody2D rigidbody)
    {
        _manager = manager;
        _rigidbody = rigidbody;
    }

    public Vector2 velocity
    {
        get
        {
            // Subtracts the external force so callers see only the self-driven part. For example,
            // velocity (5, 0) with force (2, 0) reads (3, 0).
            return _manager.velocity - _manager.externalForce;
        }
    }

    public Vector2 rawVelocity
    {
        get
        {
            return _manager.velocity;
        }
    }

    public Vector2 position
    {
        get
        {
            return _rigidbody.position;
        }

        set
        {
            _rigidbody.position = value;
        }
    }

    public float mass
    {
        get
        {
            return _rigidbody.mass;
        }

        set
        {
            _rigidbody.mass = value;
        }
    }

    public float gravityScale
    {
        get
        {
            return _rigidbody.gravityScale;
        }

        set
        {
            _rigidbody.gravityScale = value;
        }
    }

    public Transform transform
    {
        get
        {
            return _rigidbody.transform;
        }
    }
}

public class PhysicsManager : MonoBehaviour
{
    public Collider2D _bodyCollider;
    public Collider2D _wallLeftCollider;
    public Collider2D _wallRightCollider;
    public Collider2D _groundCollider;
    public Collider2D _ceilingCollider;
    public bool _isFlying;
    public bool _afterPhysicsUpdate;

    public ActionDelegate<System.Action> ReachedGround = new ActionDelegate<System.Action>();

    /// <summary>
    /// Added after each velocity set through this class, and subtracted back out by RigidbodyProxy.
    /// </summary>
    Vector2 _externalForce = new Vector2();
    List<PhysicsModifier> _modifiers = new List<PhysicsModifier>();
    protected Rigidbody2D _rigidBody;
    bool _isSliding;
    Vector2 _targetVelocity = new Vector2();
    bool _isGrounded;
    bool _hasAppliedExternalForce;
    /// <summary>
    /// Velocity after gravity but before the physics step, captured each FixedUpdate for the
    /// coroutine to compare against.
    /// </summary>
    Vector2 _prePhysicsVelocity;

    WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();

    public Vector2 velocity
    {
        get { return _rigidBody.velocity; }
    }

    public Vector2 position
    {
        get { return _rigidBody.position; }
    }

    public Vector2 prePhysicsVelocity
    {
        get { return _prePhysicsVelocity; }
    }

    public Vector2 externalForce
    {
        get 
        { 
            return _externalForce;
        }

        set
        {
            _externalForce = value;
        }
    }

    void Awake()
    {
        _rigidBody = GetComponentInParent<Rigidbody2D>();
        _rigidBody.centerOfMass = Vector2.zero;
    }

    void OnEnable()
    {
        if(_afterPhysicsUpdate)
        {
            // Started by name so that OnDisable can stop it by the same string.
            StartCoroutine("AfterPhysicsUpdate");
        }
    }

    void OnDisable()
    {
        if (_afterPhysicsUpdate)
        {
            StopCoroutine("AfterPhysicsUpdate");
        }
    }

    /// <summary>
    /// Fires ReachedGround once when the ground sensor starts touching, and rearms when it stops.
    /// </summary>
    void CheckGroundedEvent()
    {
        if (isGrounded && !_isGrounded)
        {
            ActionDelegateOverride.Invoke(ReachedGround);
            _isGrounded = true;
        }
        else if (!isGrounded && _isGrounded)
        {
            _isGrounded = false;
        }
    }

    IEnumerator AfterPhysicsUpdate()
    {
        while (true)
        {
            // While a level loader exists and its level isn't ready, waits a frame and skips the
            // step.
            if(LevelLoader.GetInstance() == null
                || LevelLoader.GetInstance().isLevelReady)
            {
                // Resumes after the physics step, so the body's velocity now includes collision
                // responses.
                yield return _waitForFixedUpdate;

                // Keeps whichever horizontal value, before or after, is smaller in size, and the
                // larger vertical value. For example, before (4, 3) and after (-1, 1) give (-1,
                // 3).
                Vector2 newVelocity =
                    new Vector2(
                        Mathf.Abs(_prePhysicsVelocity.x) < Mathf.Abs(_rigidBody.velocity.x) ? _prePhysicsVelocity.x : _rigidBody.velocity.x,
                            Mathf.Max(_rigidBody.velocity.y, _prePhysicsVelocity.y));

                
                // Vertical speed is zeroed if the body was rising but ends up not rising or lost
                // more than 2. For example, before y 3 and after y 0.5 is a change of -2.5, so y
                // becomes 0.
                if ((_rigidBody.velocity.y <= 0 || ((_rigidBody.velocity.y - _prePhysicsVelocity.y) < -2)))
                {
                    if (_prePhysicsVelocity.y > 0)
                    {
                        newVelocity.y = 0;
                    }
                }

                _rigidBody.velocity = newVelocity;
                CheckGroundedEvent();
            }
            else
            {
                yield return null;
            }
        }
    }

    void FixedUpdate()
    {
        // Without a body collider, gravity and the sensors are skipped. A body frozen on Y just
        // has its vertical velocity zeroed.
        if (_bodyCollider == null)
        {
            if ((_rigidBody.constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                _rigidBody.velocity = new Vector2(_rigidBody.velocity.x, 0);
            }
            return;
        }

        if(_rigidBody.gravityScale != 0 && !_isFlying)
        {
            // For non-flying bodies with nonzero gravity scale, gravity is added each step unless
            // the body touches environment or passthrough layers and the ground sensor also
            // touches. A scale of 2 subtracts 2 times WORLD_GRAVITY times fixedDeltaTime.
            if (!_bodyCollider.IsTouchingLayers(GameUtil.GetLayerMaskFromLayer((int)LayerType.COLLIDE_ENVRIONMENT_ONLY) | GameUtil.GetLayerMaskFromLayer((int)LayerType.COLLIDE_PASSTHROUGH_ONLY)) || !isGrounded)
            {
                _rigidBody.velocity = new Vector2(_rigidBody.velocity.x, _rigidBody.velocity.y - Time.fixedDeltaTime * GameConst.WORLD_GRAVITY * _rigidBody.gravityScale);
            }
        }

        _hasAppliedExternalForce = false;
        _prePhysicsVelocity = _rigidBody.velocity;

        if(!_afterPhysicsUpdate)
        {
            // Without the coroutine, grounding is checked here, before the physics step.
            CheckGroundedEvent();
        }
    }

    /// <summary>
    /// Modifiers scale both axes when flying and only x otherwise. The stored target keeps the
    /// requested, unscaled value.
    /// </summary>
    public void ChangeVelocityInternal(Vector2 newVelocity)
    {
        _targetVelocity = newVelocity;
        foreach (PhysicsModifier modifier in _modifiers)
        {
            if (_isFlying)
            {
                newVelocity *= modifier._speedModifier;
            }
            else
            {
                newVelocity.x *= modifier._speedModifier;
            }
        }

        newVelocity = RestrictVelocityChange(newVelocity);

        _rigidBody.velocity = newVelocity;

        ApplyExternalForce();
    }


    public void ChangeVelocityExternal(Vector2 newVelocity)
    {
        _targetVelocity = newVelocity;
        newVelocity = RestrictVelocityChange(newVelocity);

        _rigidBody.velocity = newVelocity;

        ApplyExternalForce();
    }

    void ApplyExternalForce()
    {
        if (!_hasAppliedExternalForce)
        {
            _rigidBody.velocity += _externalForce;
        }
    }

    /// <summary>
    /// The smallest positive max change among the modifiers, times deltaTime, caps the step. For
    /// example, a cap of 10 at 0.02 s allows 0.2, so going from (0, 0) toward (3, 4) gives (0.12,
    /// 0.16) and sets sliding.
    /// </summary>
    Vector2 RestrictVelocityChange(Vector2 velocity)
    {
        _isSliding = false;
        float maxSpeedChange = float.MaxValue;
        foreach (PhysicsModifier modifier in _modifiers)
        {
            if (modifier._maxSpeedChange > 0)
            {
                maxSpeedChange = Mathf.Min(modifier._maxSpeedChange, maxSpeedChange);
            }
        }

        if (maxSpeedChange != float.MaxValue)
        {
            maxSpeedChange *= Time.deltaTime;
            Vector2 change = velocity - _rigidBody.velocity;
            if (change.sqrMagnitude > maxSpeedChange * maxSpeedChange)
            {
                velocity = _rigidBody.velocity + change.normalized * maxSpeedChange;
                _isSliding = true;
            }
        }
        return velocity;
    }

    /// <summary>
    /// Impulse factors scale the impulse (both axes when flying, otherwise only x), and their
    /// product also scales the allowed length. For example, grounded (3, 4) with factor 0.5 becomes
    /// (1.5, 4), which is clamped to length 2.5.
    /// </summary>
    public void ApplyInternalImpulse(Vector2 impulse, bool ignoreExternalForce = false)
    {
        _targetVelocity = impulse;
        float targetMagnitude = impulse.magnitude;

        float speedModifier = 1f;
        foreach (PhysicsModifier modifier in _modifiers)
        {
            if (_isFlying)
            {
                impulse *= modifier._internalImpulseModifier;
            }
            else
            {
                impulse.x *= modifier._internalImpulseModifier;
            }

            speedModifier *= modifier._internalImpulseModifier;
        }
        targetMagnitude *= speedModifier;
        _rigidBody.velocity = Vector2.ClampMagnitude(impulse, targetMagnitude);

        if(!ignoreExternalForce)
        {
            ApplyExternalForce();
        }
    }

    /// <summary>
    /// Replaces velocity with the impulse times every external factor on both axes, and clears the
    /// target.
    /// </summary>
    public void ApplyExternalImpulse(Vector2 impulse)
    {
        _targetVelocity = Vector2.zero;
        foreach (PhysicsModifier modifier in _modifiers)
        {
            impulse *= modifier._externalImpulseModifier;
        }

        _rigidBody.velocity = impulse;

        ApplyExternalForce();
    }

    /// <summary>
    /// Adding a modifier scales the current velocity once by its external factor. Removing the
    /// modifier does not undo this.
    /// </summary>
    public void AddModifier(PhysicsModifier modifier)
    {
        _modifiers.Add(modifier);
        if (_rigidBody != null)
        {
            _rigidBody.velocity *= modifier._externalImpulseModifier;
        }
    }

    public void RemoveModifier(PhysicsModifier modifier)
    {
        _modifiers.Remove(modifier);
    }

    public float totalSpeedModifier
    {
        get {
            float speedModifier = 1f;
            foreach (PhysicsModifier modifier in _modifiers)
            {
                speedModifier *= modifier._speedModifier;
            }
            return speedModifier;
        }
    }

    public bool isSliding
    {
        get
        {
            return _isSliding;
        }
    }

    public Vector2 targetVelocity
    {
        get
        {
            return _targetVelocity;
        }
    }

    public bool isGrounded
    {
        get
        {
            // A missing ground or wall sensor counts as touching. A missing ceiling sensor counts
            // as not close.
            return _groundCollider!= null ? _groundCollider.IsTouchingLayers() : true;
        }
    }

    public bool isTouchingWall
    {
        get
        {
            return isTouchingLeftWall || isTouchingRightWall;
        }
    }

    public bool isTouchingLeftWall
    {
        get
        {
            return _wallLeftCollider != null ? _wallLeftCollider.IsTouchingLayers() : true;
        }
    }

    public bool isTouchingRightWall
    {
        get
        {
            return _wallRightCollider != null ? _wallRightCollider.IsTouchingLayers() : true;
        }
    }

    public bool isCloseToCeiling
    {
        get
        {
            return _ceilingCollider != null ? _ceilingCollider.IsTouchingLayers() : false;
        }
    }

    public Vector2 currentVelocity
    {
        get
        {
            return _rigidBody.velocity;
        }
    }

    public float activeGravity
    {
        get
        {
            return GameConst.WORLD_GRAVITY * _rigidBody.gravityScale;
        }
    }
}
