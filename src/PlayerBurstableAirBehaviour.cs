/*
 * Extends air idle with one directional burst per initiation. Before the burst, the animation
 * follows vertical speed. A HookShot press sets velocity along the input direction, or along
 * current motion when there is no input, and tilts _alignWithMovement to match. Facing then stays
 * on the burst direction, and after the CanRotate event the tilt eases back to upright.
 * IsDoneBursting turns true on the frame after the burst, and termination resets the rotation.
 */
using UnityEngine;

public class PlayerBurstableAirBehaviour : PlayerAirIdleBehaviour
{
    public string _initialAnimUp;
    public string _initialAnimDown;
    public string _afterBurstAnim;

    public Transform _alignWithMovement;
    public float _burstSpeed = 20f;
    public float _rotatebackSpeed = 300f;

    private Vector2 _burstDirection;
    private bool _hasBursted;
    private bool _doneBursting;
    private bool _canRotate;

    public bool IsDoneBursting()
    {
        return _doneBursting;
    }

    protected override void InitiateInternal()
    {
        _hasBursted = false;
        _doneBursting = false;
        _canRotate = false;
        _animationName = _rbProxy.velocity.y >= 0 ? _initialAnimUp : _initialAnimDown;

        base.InitiateInternal();
    }

    protected override void TerminateInternal()
    {
        _alignWithMovement.transform.rotation = Quaternion.identity;
        base.TerminateInternal();
    }

    protected override void ExecuteInternal()
    {
        // This is checked before the press, so done becomes true one frame after the burst frame
        // rather than on it.
        if (_hasBursted)
            _doneBursting = true;

        if (!_hasBursted && _manager._controller.GetButtonDown("HookShot"))
        {
            Vector2 directionInput = _manager._controller.GetInputDirection();
            // With no input and zero velocity, the normalized direction is zero, so the burst sets
            // velocity to zero.
            _burstDirection = directionInput != Vector2.zero ?  directionInput.normalized : _rbProxy.velocity.normalized;
            _hasBursted = true;
            _animationName = _afterBurstAnim;

            _manager.physicsManager.ChangeVelocityInternal(_burstDirection * _burstSpeed);

            // A tiny positive x keeps a straight up or down burst on the right-facing branch
            // below.
            if (_burstDirection.x == 0)
                _burstDirection.x = 0.00001f;

            // convert to right
            Vector2 xflipedBurstDirection = _burstDirection.x > 0 ? _burstDirection : -_burstDirection;
            // Left-pointing directions are negated so the sprite rotates from its right-facing
            // pose; for example, (-1, 1) becomes a downward tilt of 45 degrees.
            _alignWithMovement.transform.rotation = Quaternion.FromToRotation(Vector2.right, xflipedBurstDirection);
        }

        // The base runs after the burst, so its sideways and vertical adjustments apply on top of
        // the burst velocity in the same frame.
        base.ExecuteInternal();

        if (_hasBursted)
        {
            _direction = _burstDirection;
            _lastActiveDirection = _burstDirection;

            if (_canRotate)
                _alignWithMovement.transform.rotation = Quaternion.RotateTowards(_alignWithMovement.transform.rotation, Quaternion.identity, _rotatebackSpeed * Time.deltaTime);
        }
        else
        {
            _animationName = _rbProxy.velocity.y >= 0 ? _initialAnimUp : _initialAnimDown;
        }
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        if (eventName == "CanRotate")
        {
            _canRotate = true;
        }

        base.EventTriggered(eventName, eventArg);
    }
}
