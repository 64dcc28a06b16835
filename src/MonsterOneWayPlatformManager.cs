/*
 * Adapts one-way platform passing for monsters. A flying monster passes every platform that enters
 * the trigger. A grounded one passes a platform its horizontal ray hits, and each physics step it
 * drops through touched platforms that lie between it and a target well below.
 */
using UnityEngine;

public class MonsterOneWayPlatformManager : OneWayPlatformManager
{
    public int _dropdownPriority = 20;
    public Transform _raycastStartLocation;

    [HideInInspector]
    public Vector2 _targetLocation;
    [HideInInspector]
    public Vector2 _distanceToTarget;

    BehaviourManager _playerBehaviourManager;
    PhysicsManager _monsterPhysisManager;

    RaycastHit2D[] _raycastResults = new RaycastHit2D[10];

    protected override void Awake()
    {
        base.Awake();
        // The physics manager is read from the rigidbody's own object, so it must sit there and
        // not on a child.
        _monsterPhysisManager = _rigidbody.GetComponent<PhysicsManager>();

        if (_raycastStartLocation == null)
        {
            _raycastStartLocation = _rigidbody.transform;
        }
    }

    void FixedUpdate()
    {
        // Acts only when the target is more than one unit below. A touched platform qualifies if
        // its top is above the target and its bottom is nearer the target than the current gap.
        // For example, with a gap of -4, a platform whose bottom is 1 above the target qualifies.
        if (_distanceToTarget.y < -1)
        {
            foreach (Collider2D collider in _currentlyTouching)
            {
                if (collider != null)
                {
                    if (collider.bounds.max.y - _targetLocation.y > 0)
                    {
                        if (Mathf.Abs(collider.bounds.min.y - _targetLocation.y) < Mathf.Abs(_distanceToTarget.y))
                        {
                            EnablePassthrough(collider);
                        }
                    }
                }
            }
        }
    }

    protected override bool CanPassthroughOnTrigger(Collider2D other)
    {
        bool defaultResult = base.CanPassthroughOnTrigger(other);
        bool flyingResult = false;
        
        //When moving in some direction, a platform in that direction should be targeted by the monster
        if (!_monsterPhysisManager._isFlying)
        {
            int layerMask = 1 << other.gameObject.layer;
            // The ray reaches 20 units, tests only the platform's own layer, and points by the
            // sign of horizontal velocity, so zero velocity casts left.
            int rayCount = Physics2D.RaycastNonAlloc(_raycastStartLocation.transform.position, _rigidbody.velocity.x > 0 ? Vector2.right : Vector2.left, _raycastResults, 20, layerMask);
            for (int i = 0; i < rayCount; i++)
            {
                RaycastHit2D ray = _raycastResults[i];
                if (ray.collider == other)
                {
                    // Passes on a downward-facing hit, or when the vertical gap to the target is
                    // under 1 and vertical speed is above -0.1.
                    if (ray.normal.y < 0 || (_distanceToTarget.y < 1 && _rigidbody.velocity.y > -0.1f))
                    {
                        flyingResult = true;
                    }
                }
            }
        }
        else
        {
            return true;
        }

        return defaultResult || flyingResult; 
    }
}
