/*
 * Moves a boss through repeated falls between cloud targets, then returns it to its starting
 * column and ends the attack. Each time the current target point is reached, an iteration is
 * counted; while under the limit, the object jumps to a column near the player, shows a top or
 * bottom tell, and falls toward a newly chosen target. Once the limit is reached, it climbs back
 * to the center target at its initial x, and on arrival it raises the left spikes flag and
 * terminates. The iteration count resets only in OnEnable, so CanExecute stays false after one
 * full attack until the component is re-enabled.
 */
using UnityEngine;

// CloudAttack behaviour
public class CloudAttackBehaviour : MoveBehaviour {
    public int _nbIterationsMax = 2;
    public ObjectTarget[] _cloudTargets; // Sequence of targets to go through
    public ObjectTarget _centerTarget;
    public float _precisionAttackModifier = 20f;
    public GameObject _initialPosition;
    public float _minDistanceFromCloud; // Distance at which we decide to move on to the next target
    public bool _onlyConsiderYForMovement = false; // If true, only consider y position to check for ending movement condition
    public RotateToMatchVelocity _rotateFunctor;
    public string _fallAnimationName = "Undefined";
    public string _RepositionAnimationName = "Undefined";
    public GameObject _spriteGo;
    public GameObject _leftSpikesFlag;
    public GameObject _removeSpikesLeftFlag;
    public GameObject _removeSpikesRightFlag;
    public GameObject _TellBot;
    public GameObject _TellTop;

    public float _climbSpeed = 100f;
    public float _fallSpeed = 150f;

    private ObjectTarget _target;
    private int _oldIndex = 0;
    private int _nbIterations = 0;
    private bool _positionReseted = false;
    private float _initialAcceleration;

    protected override void Awake() {
        // The configured acceleration is saved before base setup so each InitiateInternal can
        // restore it after a fall set it to 100000.
        _initialAcceleration = _acceleration;
        base.Awake();
    }

    // Initiate behaviour
    protected override void InitiateInternal() {
        RemoveSpikesFlag();
        _rotateFunctor.enabled = false;
        // After ResetPosition the target is the center; otherwise indices are drawn until one
        // differs from the previous pick, so consecutive falls use different cloud targets.
        if (_positionReseted) {
            _target = _centerTarget;
        }
        else {
            int idx = _oldIndex;
            while (idx == _oldIndex) {
                idx = (int)((float)_cloudTargets.Length * Random.value);
            }
            _oldIndex = idx;
            _target = _cloudTargets[idx];
        }
        _speed = _climbSpeed;
        _acceleration = _initialAcceleration;
        base.InitiateInternal();
    }

    protected override void OnEnable() {
        // Resets the iteration and index state so a re-enabled boss can run the whole attack
        // again.
        _nbIterations = 0;
        _oldIndex = 0;
        base.OnEnable();
    }

    // Execute behaviour
    protected override void ExecuteInternal() {
        Vector2 targetPoint = GetTargetPoint();
        // Check if the target point has been reached
        if (CheckEndCondition(targetPoint)) {
            _nbIterations++;
            if (_nbIterations < _nbIterationsMax) {
                // Change boss position to be above/below player and tells the position where he's going to fall
                ChangePosition();
                _spriteGo.SetActive(false);
                // Re-initiating picks the next cloud target, and the lines after it replace the
                // climb speed, acceleration and animation with the fall values.
                InitiateInternal();
                _spriteGo.SetActive(true);
                if (!_rotateFunctor.enabled)
                    _rotateFunctor.enabled = true;
                _animationName = _fallAnimationName;
                _speed = _fallSpeed;
                _acceleration = 100000f;

            }
            else {
                _speed = _climbSpeed;
                // Reaching the limit takes two arrivals: the first moves back to the initial
                // column and heads for the center, and the second clears the flag and ends the
                // behaviour.
                if (!_positionReseted) {
                    ResetPosition();
                    _rotateFunctor.enabled = false;
                    _positionReseted = true;
                    InitiateInternal();
                    _animationName = _RepositionAnimationName;
                }
                else {
                    _positionReseted = false;
                    ActivateSpikesLeft();
                    Terminate();
                }
            }
        }
        else {
            _direction = GetNewDirection(targetPoint);
            if (_onlyConsiderYForMovement) {
                _direction.x = 0;
            }
            base.ExecuteInternal();
            // Movement uses the direction toward the target, but after moving the facing is set
            // toward the center target instead.
            _direction = ((Vector2)(_centerTarget.transform.position - transform.position)).normalized;
            LastActiveDirection = _direction;
        }
    }

    void ActivateSpikesLeft() {
        _leftSpikesFlag.SetActive(true);
    }

    void RemoveSpikesFlag() {
        _removeSpikesLeftFlag.SetActive(true);
        _removeSpikesRightFlag.SetActive(true);
    }

    // Terminate behaviour
    protected override void TerminateInternal() {
        _rotateFunctor.enabled = false;
        base.TerminateInternal();
    }

    protected virtual Vector2 GetNewDirection(Vector2 closestTarget) {
        return (closestTarget - _rbProxy.position).normalized;
    }

    protected virtual void ChangePosition() {
        _objectRoot.transform.position = new Vector2(GameUtil.PlayerObject.transform.position.x + Random.Range(-1f, 1f) * _precisionAttackModifier, _objectRoot.transform.position.y);
        _TellBot.transform.position = new Vector2(_objectRoot.transform.position.x, _TellBot.transform.position.y);
        _TellTop.transform.position = new Vector2(_objectRoot.transform.position.x, _TellTop.transform.position.y);
        if (isChargingFromTop()) {
            _TellTop.SetActive(true);
        }
        else {
            _TellBot.SetActive(true);
        }
    }

    protected virtual void ResetPosition() {
        _objectRoot.transform.position = new Vector2(_initialPosition.transform.position.x, _objectRoot.transform.position.y);
    }

    bool isChargingFromTop() {
        // Only the target whose name matches the second cloud target counts as a charge from the
        // top, so the array needs at least two entries.
        if (_target.name == _cloudTargets[1].name) {
            return true;
        }
        return false;
    }

    // Check if the end condition for this behaviour has been met
    protected virtual bool CheckEndCondition(Vector2 followPoint) {
        Vector2 toTarget = ((Vector2)(_target.transform.position - transform.position)).normalized;
        Vector2 offset = (Vector2)followPoint - this._rbProxy.position;
        Vector2 horizontal = new Vector2(toTarget.x, 0f);
        // The angle between the target direction and its horizontal part tells whether the path is
        // close to level or close to vertical; a direction of (0.6, 0.8) gives about 53 degrees,
        // so it does not count as arrived.
        float angle = Vector2.Angle(toTarget, horizontal);
        bool isAligned = angle < 5f || angle > 88f;
        if (!isAligned) {
            return false;
        }
        if (!this._onlyConsiderYForMovement) {
            float sqrDistance = offset.sqrMagnitude;
            return sqrDistance < this._minDistanceFromCloud * this._minDistanceFromCloud;
        }
        // In y-only mode the tolerance grows by one frame of travel: with a minimum of 1, a speed
        // of 150 and a delta time of 0.02, any offset up to 4 units is accepted.
        return Mathf.Abs(offset.y) <= this._minDistanceFromCloud + this._speed * Time.deltaTime;
    }

    // Returns the target point closest to this object
    protected virtual Vector2 GetTargetPoint() {
        Vector2 point = _target.GetClosestTarget(transform).transform.position;
        return point;
    }

    // Returns true if the behaviour is allowed to initiate otherwise false
    public override bool CanExecute() {
        if (_cloudTargets != null && _nbIterations < _nbIterationsMax) {
            return true;
        }
        return false;
    }
}
