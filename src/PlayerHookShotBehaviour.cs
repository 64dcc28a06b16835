/*
 * Grappling hook. On a HookShot press with enough energy, it picks the closest hook point within
 * _maxHookLength for the input direction, then runs in two phases. First a tracer flies to the
 * point during the launch animation; on arrival the hook takes its active priority, marks the
 * point used, and broadcasts air-attack, double-jump and hit events. Then the body is pulled at
 * _travelSpeed until within one frame of the point, where it hangs while HookShot is held or is
 * catapulted off. A line sprite is stretched and rotated toward the tracer each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerHookShotBehaviour : BaseBehaviour
{
    /// <summary>
    /// Priority starts at the inactive value and switches to _activePriority only when the tracer
    /// arrives; termination resets it.
    /// </summary>
    public int _inactivePriority;
    public int _activePriority;

    public float _catapultSpeed;

    public string _launchAnim;
    public string _travelAnim;

    public MultipartHorizontalSprite _hookLine;
    public Transform _alignWithMovement;

    /// <summary>
    /// When this is set, the hook cannot start while that behaviour is executing and has not
    /// finished bursting.
    /// </summary>
    public PlayerBurstableAirBehaviour _requireHasBursted;
    /// <summary>
    /// CanExecute refuses to start before this time, which is set 0.15 s after each release.
    /// </summary>
    private float _earliestExecuteTime;

    //Legacy
    public float _maxHookLength = 50.0f;
    public float _hookTravelSpeed = 100.0f;
    public float _travelSpeed = 50.0f;
    public bool _canGrabPoint = true;
    public bool _directionDeterminedAtStart = true;

    public float _energyCost = 1.0f;

    private bool _isTracerTraveling;
    private Vector2 _tracerPosition;
    private HookShotPoint _selectedPoint;

    /// <summary>
    /// Rolling windows of up to 10 velocities. Desired ones, recorded after each steer, feed the
    /// catapult direction. Actual ones, recorded before each steer, detect being stuck.
    /// </summary>
    Queue<Vector2> _desiredTravelVelocities = new Queue<Vector2>();
    Queue<Vector2> _travelVelocities = new Queue<Vector2>();

    protected override void Awake()
    {
        _priority = _inactivePriority;
        base.Awake();
    }

    protected override void InitiateInternal()
    {
        // Energy is spent when the shot starts, before the tracer reaches anything.
        _manager._controller.energy -= _energyCost;

        _isTracerTraveling = true;
        _tracerPosition = _rbProxy.position;
        _desiredTravelVelocities.Clear();
        // Because of this seed the queue holds at least one entry, so the catapult average never
        // divides by zero.
        _desiredTravelVelocities.Enqueue(Vector2.zero);
        _travelVelocities.Clear();
        _hookLine.gameObject.SetActive(true);
        _hookLine._targetLength = 0.0f;
        _animationName = _launchAnim;
        base.InitiateInternal();
    }

    protected override void ExecuteInternal()
    {
        //This assumes the hook shot points will deactivate their GameObject when they change state to "used" etc. Otherwise grabbing on will not work correctly in legacy mode.
        if (_selectedPoint == null || !_selectedPoint.isActiveAndEnabled)
        {
            // A missing or disabled point ends the hook in either phase.
            Terminate();
        }
        else
        {
            Vector2 hookTarget = _selectedPoint.transform.position;

            if (_isTracerTraveling)
            {
                base.ExecuteInternal();

                Vector2 diff = hookTarget - _tracerPosition;

                // The tracer moves at most _hookTravelSpeed per second and never overshoots. For
                // example, 100 at 60 fps is about 1.67 units per frame, clamped to the remaining
                // gap.
                _tracerPosition += diff.normalized * Mathf.Min(Time.deltaTime * _hookTravelSpeed, diff.magnitude);

                // The clamp lands exactly on the target, so this equality marks arrival.
                if (_tracerPosition == hookTarget)
                {
                    _isTracerTraveling = false;

                    _priority = _activePriority;

                    _animationName = _travelAnim;

                    // Facing is set once at latch time, from player to point.
                    _direction = (hookTarget - _rbProxy.position).normalized;
                    _lastActiveDirection = _direction;

                    //Disable new grappling
                    _selectedPoint.NotifyBeingUsed();
                    _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_AIR_ATTACK);
                    _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_DOUBLE_JUMP);

                    _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_HOOK_SHOT_HIT);
                }
            }
            else
            {
                _tracerPosition = hookTarget;

                // The point is in reach when it is closer than one frame of travel; for example,
                // 50 at 60 fps means under about 0.83 units.
                bool hookInReach = Vector2.Distance(hookTarget, _rbProxy.position) < _travelSpeed * Time.deltaTime;
                if (hookInReach)
                {
                    // The body snaps onto the point and stops instead of overshooting it.
                    _rbProxy.position = _selectedPoint.transform.position;
                    _manager.physicsManager.ChangeVelocityInternal(Vector2.zero);
                }
                else
                {
                    // The actual velocity is recorded before being overwritten, which is what
                    // physics achieved since the last steer.
                    _travelVelocities.Enqueue(_rbProxy.velocity);
                    if (_travelVelocities.Count > 10) { _travelVelocities.Dequeue(); }

                    _manager.physicsManager.ChangeVelocityInternal((hookTarget - _rbProxy.position).normalized * _travelSpeed);

                    _desiredTravelVelocities.Enqueue(_rbProxy.velocity);
                    if (_desiredTravelVelocities.Count > 10) { _desiredTravelVelocities.Dequeue(); }
                }

                // Release happens in reach once HookShot is let go, or on arrival when grabbing is
                // disabled.
                if (hookInReach && (!_manager._controller.GetButton("HookShot") || !_canGrabPoint))
                {
                    if (_selectedPoint.canCatapultFrom)
                    {
                        Vector2 direction;

                        if (_directionDeterminedAtStart)
                        {
                            // This averages the recent desired pull velocities. Only direction is
                            // used, so the zero seed scales the sum without turning it.
                            Vector2 averageSpeed = Vector2.zero;
                            foreach (Vector2 v in _desiredTravelVelocities)
                            {
                                averageSpeed += v;
                            }
                            averageSpeed /= _desiredTravelVelocities.Count;

                            direction = averageSpeed.normalized;
                        }
                        else
                        {
                            direction = _manager._controller.GetInputDirection();
                            // Downward input is flattened so a manual catapult aims no lower than
                            // horizontal. Zero input gives a zero vector and so no launch speed.
                            direction = new Vector2(direction.x, Mathf.Max(0, direction.y));
                            direction.Normalize();
                        }

                        _manager.physicsManager.ChangeVelocityInternal(direction * _catapultSpeed);
                    }
                    else
                    {
                        _manager.physicsManager.ChangeVelocityInternal(Vector3.zero);
                    }

                    _earliestExecuteTime = Time.time + (0.15f); //Add a bit of buffer to prevent grabbing the same one
                    Terminate();
                }
                else if (_travelVelocities.Count > 5)
                {
                    // The stuck check needs more than 5 samples. For example, with _travelSpeed
                    // 50, measured speeds averaging under 25 end the hook with zero velocity.
                    float averageSpeed = 0.0f;
                    foreach (Vector2 v in _travelVelocities) { averageSpeed += v.magnitude; }
                    averageSpeed /= _travelVelocities.Count;

                    if (averageSpeed < _travelSpeed / 2.0f)
                    {
                        //We're stuck. Move along.
                        _manager.physicsManager.ChangeVelocityInternal(Vector2.zero);
                        Terminate();
                    }
                }
            }

            // This is skipped when Terminate ran earlier in the frame, leaving the hidden line
            // untouched.
            if (_isExecuting)
            {
                // The line aims from its own position advanced by one frame of current velocity.
                Vector2 playerToPoint = _tracerPosition - ((Vector2)_hookLine.transform.position + _rbProxy.velocity * Time.deltaTime);
                _hookLine._targetLength = playerToPoint.magnitude;
                _hookLine.transform.rotation = Quaternion.FromToRotation(Vector2.right, playerToPoint);
                if (!_isTracerTraveling)
                {
                    // Once latched, the aligned transform rotates along the pull, using the
                    // reversed vector when facing left.
                    Vector2 pointToPlayer = _direction.x >= 0 ? playerToPoint : -playerToPoint;

                    _alignWithMovement.rotation = Quaternion.FromToRotation(Vector2.right, pointToPlayer);
                }
            }
        }
    }

    protected override void TerminateInternal()
    {
        base.TerminateInternal();
        
        _priority = _inactivePriority;

        _hookLine.gameObject.SetActive(false);

        _alignWithMovement.rotation = Quaternion.identity;

        if (_selectedPoint != null)
        {
            // The point is freed for reuse and the selection is cleared, so the next start
            // searches again.
            _selectedPoint.NotifyNoLongerUsed();
            _selectedPoint = null;
        }
    }

    public override bool CanExecute()
    {
        if (Time.time - _earliestExecuteTime > 0 && _manager._controller.GetButtonDown("HookShot"))
        {
            if (_requireHasBursted == null || !_requireHasBursted.IsExecuting() || _requireHasBursted.IsDoneBursting())
            {
                if (_manager._controller.HasEnoughEnergy(_energyCost))
                {
                    // While already executing, the current point is kept, so a repeat press does
                    // not retarget.
                    if (!_isExecuting)
                    {
                        _direction = _manager._controller.GetInputDirection();
                        // Zero input leaves _lastActiveDirection unchanged, but the zero
                        // _direction is still passed to the point search.
                        if (_direction != Vector2.zero)
                        {
                            _lastActiveDirection = _direction;
                        }
                        _selectedPoint = HookShotPointManager.GetInstance().GetClosestPoint(_rbProxy.position, _direction, _maxHookLength);
                    }

                    if (_selectedPoint != null)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
