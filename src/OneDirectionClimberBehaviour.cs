/*
 * Moves a crawling enemy in one horizontal direction, set toward the player at Start, climbing
 * walls it runs into and crawling along ceilings. Each frame it rebuilds _direction from
 * _targetDirection and the contact flags. Wall contact ahead switches to flying and climbing,
 * near-ceiling movement runs sideways with an upward bias, and ground movement drops the vertical
 * part. Gravity is quadrupled while running and divided back on termination, and wall colliders
 * are enlarged while climbing. On ceilings it drops when the target is about to pass beneath.
 */
using UnityEngine;

public class OneDirectionClimberBehaviour : MoveBehaviour
{
    public ObjectTarget _directionSetter;
    public MonsterOneWayPlatformManager _oneWayPlatformManager;
    public ObjectTarget _fallOnTarget;

    public string _groundAnim = "Run";
    public string _wallAnim = "Wall_Run";
    public string _ceilingAnim = "Ceiling_Run";
    public float _climbingCornerHelpMutliplier = 2.0f;
    public float _speedRandomness = 0.3f;
    public string _runToWallTransition = "Run_to_Wall_Run";

    private Vector2 _targetDirection;
    private float _ceilingDirection = 1.0f;
    private float _initialSpeed;
    private string _usedGroundAnimation;
    private string _initialWallAnimation;

    void Start()
    {
        // Captured after aiming, so the wall clip and base speed can be restored or re-randomised
        // later.
        ForceGoTowardPlayer();
        _initialWallAnimation = _wallAnim;
        _initialSpeed = _speed;
    }

    protected override void InitiateInternal()
    {
        _animationName = _groundAnim;
        _ceilingDirection = 0.0f;
        _direction = _targetDirection;
        // Multiplied here and divided in TerminateInternal, so the two calls must stay paired.
        _rbProxy.gravityScale *= 4.0f;
        // For example, speed 10 with randomness 0.3 gives 7 to 13.
        _speed = _initialSpeed * (1.0f + Mathf.Lerp(-_speedRandomness, _speedRandomness, Random.value));
        base.InitiateInternal();

        // Read after the base start, so whatever animation the base set is replayed each frame
        // until AnimationComplete changes it.
        _usedGroundAnimation = _animationName;
    }

    protected override void ExecuteInternal()
    {
        _animationName = _usedGroundAnimation;

        _direction = _targetDirection;
        if (_oneWayPlatformManager != null)
        {
            // The random vertical sign of _targetDirection reaches the one-way platform manager
            // through this point 100 units ahead.
            _oneWayPlatformManager._targetLocation = _rbProxy.position + _targetDirection * 100;
            _oneWayPlatformManager._distanceToTarget = _oneWayPlatformManager._targetLocation - _rbProxy.position;
        }

        if ((_targetDirection.x > 0 && _manager.physicsManager.isTouchingRightWall) || (_targetDirection.x < 0 && _manager.physicsManager.isTouchingLeftWall))
        {
            _manager.physicsManager._isFlying = true;
            _animationName = _wallAnim;
            // Climbing is vertical at _speed before normalising.
            _direction = new Vector2(0, _speed);
        }
        else if (_manager.physicsManager.isCloseToCeiling == false)
        {
            _manager.physicsManager._isFlying = false;
        }

        if (_manager.physicsManager._isFlying == false)
        {
            _direction.y = 0;
            _manager.physicsManager._wallLeftCollider.transform.localScale = Vector3.one;
            _manager.physicsManager._wallRightCollider.transform.localScale = Vector3.one;
        }
        else
        {
            // The ceiling heading is updated only when exactly one wall is touched and no ceiling
            // is near; a left wall gives +1, heading away from it.
            if ((_manager.physicsManager.isCloseToCeiling == false) && (_manager.physicsManager.isTouchingLeftWall ^ _manager.physicsManager.isTouchingRightWall))
            {
                _ceilingDirection = _manager.physicsManager.isTouchingLeftWall ? 1.0f : -1.0f;
            }

            _direction.x = 0;
            if (_manager.physicsManager.isTouchingLeftWall)
            {
                // Scaling the touched wall collider by the multiplier keeps contact while rounding
                // a corner.
                _manager.physicsManager._wallLeftCollider.transform.localScale = Vector3.one * _climbingCornerHelpMutliplier;
            }

            if (_manager.physicsManager.isTouchingRightWall)
            {
                _manager.physicsManager._wallRightCollider.transform.localScale = Vector3.one * _climbingCornerHelpMutliplier;
            }
        }

        _direction.Normalize();

        if (_manager.physicsManager.isCloseToCeiling == true)
        {
            _direction.x = _ceilingDirection;
            _direction.y = 0.5f;

            // Nudges the body up 0.1 units each frame until the body collider touches layer mask
            // 1024.
            if (_manager.physicsManager._bodyCollider.IsTouchingLayers(1024) == false)
            {
                _rbProxy.position += Vector2.up * 0.1f;
            }


            _animationName = _ceilingAnim;
        }

        base.ExecuteInternal();

        // After the base movement, the wall clip faces opposite to the travel x; for example,
        // heading left faces right.
        if (_animationName == _wallAnim)
        {
            if (_targetDirection.x < 0) {
                _direction = Vector2.right;
            }
            else {
                _direction = Vector2.left;
            }
        }
               

        if (_fallOnTarget != null && _animationName == _ceilingAnim)
        {
            GameObject target = _fallOnTarget.GetClosestTarget(transform, float.MaxValue);
            Vector2 relativePos = (Vector2)target.transform.position - _rbProxy.position;
            Vector2 velocity = target.GetComponent<Rigidbody2D>().velocity;
            if (relativePos.y < 0.0f && Mathf.Sign(relativePos.x) != Mathf.Sign(velocity.x))
            {
                // Drops when the target reaches the x under the enemy no later than a fall lasts.
                // For example, a target 10 units right moving left at 20 arrives in 0.5 s,
                // compared with sqrt(2h / WORLD_GRAVITY) for height h.
                if ((velocity.x == 0.0f && Mathf.Abs(relativePos.x) <= _speed * Time.deltaTime) || (-relativePos.x / velocity.x <= Mathf.Sqrt(2.0f * -relativePos.y / GameConst.WORLD_GRAVITY)))
                {
                    Terminate();
                }
            }


        }

        // While on the ground, the next wall contact plays the run-to-wall transition first;
        // AnimationComplete restores the wall clip.
        if (_animationName == _usedGroundAnimation)
        {
            _wallAnim = _runToWallTransition;
        }
    }
    
    protected override void TerminateInternal()
    {
        _manager.physicsManager._isFlying = false;
        _manager.physicsManager._wallLeftCollider.transform.localScale = Vector3.one;
        _manager.physicsManager._wallRightCollider.transform.localScale = Vector3.one;
        _rbProxy.gravityScale /= 4.0f;
        base.TerminateInternal();
    }

    public void ForceGoTowardPlayer()
    {
        // The x sign points at the _directionSetter target, and the y sign is random; after
        // normalising, both parts are ±0.707.
        _targetDirection = new Vector2(Mathf.Sign(_directionSetter.GetClosestTarget(transform, float.MaxValue).transform.position.x - _rbProxy.position.x), (Random.value > 0.5f) ? -1.0f : 1.0f);
        _targetDirection.Normalize();
    }

    public override bool CanExecute()
    {
        return true;
    }

    protected override void AnimationComplete()
    {
        if (_animationName == _runToWallTransition)
        {
            _wallAnim = _initialWallAnimation;
        }

        // A finished transition returns the replayed ground clip to _groundAnim.
        if (_isTransitionAnim == true)
        {
            _isTransitionAnim = false;
            _usedGroundAnimation = _groundAnim;
        }
    }
}
