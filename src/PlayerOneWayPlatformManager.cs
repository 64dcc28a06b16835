/*
 * Adapts one-way platform passing for the player. Each physics step it may drop the player through
 * touched platforms, restore them once Jump is released, and restore any platform the detector's
 * bounds no longer overlap. The entry rule casts the detector along the pre-physics motion to
 * judge whether a platform blocks the path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerOneWayPlatformManager : OneWayPlatformManager
{
    public int _dropdownPriority = 20;
    public int _dropdownSubPriority = -1;

    public Queue<Vector2> _velocityQueue = new Queue<Vector2>();
    BehaviourManager _playerBehaviourManager;
    bool _autoFallDown;
    float _autoDropdownTimer = 0;

    RaycastHit2D[] _results = new RaycastHit2D[20];
    Collider2D[] _colliderResults = new Collider2D[20];

    public Vector2 _holeCheckDistances = new Vector2(2f, -1.5f);

    protected override void Awake()
    {
        base.Awake();
        _playerBehaviourManager = _rigidbody.GetComponentInChildren<BehaviourManager>();
    }

    void FixedUpdate()
    {
        bool shouldDrop = false;

        //CHECK to see if we are actually doing a jumping action that requires us to walk off the
        //platform before the dropdown happens
        if(_playerBehaviourManager._lastBehaviour != null)
        {
            // The last behaviour must outrank the threshold: either a higher priority, or an equal
            // priority with a higher sub-priority. With the defaults, priority 20 needs
            // sub-priority 0 or more.
            if (_playerBehaviourManager._lastBehaviour._priority > _dropdownPriority)
            {
                shouldDrop = true;
            }
            else if (_playerBehaviourManager._lastBehaviour._priority == _dropdownPriority && _playerBehaviourManager._lastBehaviour._subPriority > _dropdownSubPriority)
            {
                shouldDrop = true;
            }
        }

        if (shouldDrop)
        {
            // Down must be held at -0.7 or lower. Then a fresh Jump press, or Jump held until the
            // timer passes 0.5 s, drops through every touched platform.
            if (_playerBehaviourManager._controller.GetInputDirection().y <= -0.7f)
            {
                //Allow pass through each  layer when down + jump is pressed
                if (_playerBehaviourManager._controller.GetButtonDown("Jump")
                    || _autoDropdownTimer > 0.5f)
                {
                    foreach (Collider2D col in _currentlyTouching)
                    {
                        EnablePassthrough(col);
                    }

                    _autoDropdownTimer = 0;
                    _autoFallDown = true;
                    // Switches the body's colliders from layer 31 to 30 for the whole drop. The
                    // restore block below switches them back.
                    IgnoreAllPassthrough(true);
                }
                else if (_playerBehaviourManager._controller.GetButton("Jump"))
                {
                    _autoDropdownTimer += Time.deltaTime;
                }
                else
                {
                    _autoDropdownTimer = 0;
                }
            }
        }

        //RESTORE passthroughs if we are no longer using them
        if (_autoFallDown)
        {
            // The drop ends as soon as Jump is no longer held.
            if (!_playerBehaviourManager._controller.GetButton("Jump"))
            {
                _autoDropdownTimer = 0;
                //Return all passedthrough managers to normal
                _autoFallDown = false;
                IgnoreAllPassthrough(false);
            }
        }

        
        //RESTORE passthroughs if we are not touching anything that should allow us to passthrough
        int makeSureCount = Physics2D.OverlapBoxNonAlloc(_detectorCollider.bounds.center, _detectorCollider.bounds.size, 0, _colliderResults, 4096);
        for (int i = 0; i < _canPassthroughs.Count; i++)
        {
            bool isInTrigger = false;
            for (int j = 0; j < makeSureCount; j++)
            {
                if (_canPassthroughs[i] == _colliderResults[j])
                {
                    isInTrigger = true;
                    break;
                }
            }

            if (!isInTrigger)
            {
                DisablePassthrough(_canPassthroughs[i]);
            }
        }
        // End restore passthrough
    }

    void IgnoreAllPassthrough(bool mustIgnore)
    {
        if (mustIgnore)
        {
            for (int i = 0; i < _rbColliders.Count; i++)
            {
                Collider2D collider = _rbColliders[i];
                if (collider.gameObject.layer == 31)
                {
                    collider.gameObject.layer = 30;
                }
            }
        }
        else if (!mustIgnore)
        {
            for (int i = 0; i < _rbColliders.Count; i++)
            {
                Collider2D collider = _rbColliders[i];
                if (collider.gameObject.layer == 30)
                {
                    collider.gameObject.layer = 31;
                }
            }
        }
    }

    //Is the rigidbody trying to pass through a platform?
    protected override bool CanPassthroughOnTrigger(Collider2D other)
    {
        // During a drop, every platform is passable.
        bool defaultResult = false;

        //don't attach player in jump mode, preserve velocity, and fall.
        if (_autoFallDown)
        {
            defaultResult = true;
        }

        if (!defaultResult)
        {
            bool isAutoFallPossible = _playerBehaviourManager._controller.GetInputDirection().y < -0.5f;
            Vector2 direction = _playerBehaviourManager.physicsManager.prePhysicsVelocity.normalized;
            int layerMask = 1 << other.gameObject.layer;

            // Casts the detector up to 2 units along the pre-physics direction. If that platform
            // isn't hit, the player passes, so only a platform directly in the path can block.
            int testCount = _detectorCollider.Cast(direction.normalized, _results, 2);
            bool isTargetFound = false;
            for (int k = 0; k < testCount && !isTargetFound; k++)
            {
                RaycastHit2D hit = _results[k];
                if (hit.collider == other)
                {
                    isTargetFound = true;
                    // Passes when moving up into a downward-facing surface, when the hit lies
                    // above the ground sensor's center, or when airborne and the surface normal's
                    // y is below 0.99.
                    if ((hit.normal.y < 0 && direction.y > 0) ||
                        (hit.point.y > _playerBehaviourManager.physicsManager._groundCollider.bounds.center.y || !_playerBehaviourManager.physicsManager.isGrounded && hit.normal.y < 0.99f))
                    {
                        defaultResult = true;
                    }

                    //winding up when at top of ground and holding direction against a platform
                    if(_playerBehaviourManager.physicsManager.isGrounded && Mathf.Abs(direction.x) > 0.75f)
                    {
                        if (direction.x * hit.normal.x < 0)
                        {
                            if (hit.normal.y > 0 && isAutoFallPossible)
                            {
                                if (Physics2D.OverlapPoint((Vector2)hit.point + new Vector2(-Mathf.Sign(hit.normal.x) * _holeCheckDistances.x, _holeCheckDistances.y), GameUtil.GetLayerMaskFromLayer((int) LayerType.COLLIDE_ENVRIONMENT_ONLY) | GameUtil.GetLayerMaskFromLayer((int) LayerType.COLLIDE_PASSTHROUGH_ONLY)))
                                {
                                    defaultResult = true;
                                }
                            }
                        }
                    }
                }
            }

            if (!isTargetFound)
            {
                defaultResult = true;
            }
        }

        if (defaultResult)
        {
            // A passing entry restores the pre-physics velocity, so touching the platform this
            // step costs no speed.
            _rigidbody.velocity = _playerBehaviourManager.physicsManager.prePhysicsVelocity;
        }
        return defaultResult;
    }


}
