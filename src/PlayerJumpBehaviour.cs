/*
 * Variable-height jump. A Jump press within 0.15 s of being grounded launches upward, and
 * releasing Jump bleeds off upward speed. Animation events add extra lift or allow the end
 * animation. On termination it removes the extra lift from the velocity handed over and restores
 * its initial priority.
 */
using UnityEngine;
using Rewired;

public class PlayerJumpBehaviour : PlayerAirBehaviour
{
    public string _endAnimation = "Jump_End";

    public float _jumpSpeed = 5.0f;
    public float _jumpAttenuationSpeed = 5.0f;

    public bool _terminateWhenFalling = true;
    public int _priorityWhenUsed = 8;

    private float _extraSpeed = 0.0f;
    private string _startAnimation;
    private bool _jumpInterrupted;
    private float _endTransitionTime;
    private bool _canEnd;
    private float _lastGroundedTime;
    private int _initialPriority;

    protected override void Awake()
    {
        base.Awake();

        // The start animation is remembered because execution swaps in _endAnimation.
        _startAnimation = _animationName;

        // This requires a clip named _endAnimation plus "_E". Its length in seconds, frames over
        // fps, sets when the end animation begins; for example, 6 frames at 12 fps give 0.5 s.
        tk2dSpriteAnimationClip endClip = _animator.GetClipByName(_endAnimation + "_E");
        _endTransitionTime = endClip.frames.Length / endClip.fps;

        _initialPriority = _priority;
    }

    protected override void ExecuteInternal()
    {
        if (_manager._controller.GetButton("Jump") == false)
        {
            _jumpInterrupted = true;
        }

        base.ExecuteInternal();

        // With _terminateWhenFalling off, falling alone does not end the jump. Landing ends it
        // once vertical speed is below zero, or below 3 after CanEnd.
        if ((_terminateWhenFalling || _manager.physicsManager.isGrounded) && (_rbProxy.velocity.y < 0 || (_canEnd && _manager.physicsManager.isGrounded && _rbProxy.velocity.y < 3f)))
        {
            Terminate();
        }
        else if (_canEnd && _rbProxy.velocity.y <= _manager.physicsManager.activeGravity * _endTransitionTime)
        {
            _animationName = _endAnimation;
        }
    }

    protected override float CalculateVerticalModifier()
    {
        // This applies only after release and while rising. Upward speed drops by up to
        // _jumpAttenuationSpeed per second but not below zero. For example, 5 at 60 fps removes
        // about 0.083 per frame, and 0.05 upward speed is cut to exactly 0.
        return _jumpInterrupted ? (_rbProxy.velocity.y > 0.0f ? -Mathf.Min(_jumpAttenuationSpeed * Time.deltaTime, _rbProxy.velocity.y) : 0.0f) : 0.0f;
    }

    protected override void InitiateInternal()
    {
        _jumpInterrupted = false;
        _extraSpeed = 0.0f;

        if (_manager._controller.GetInputDirection().x != 0)
        {
            _direction = _manager._controller.GetInputDirection();
        }
        else
        {
            _direction = _lastActiveDirection;
        }

        _animationName = _startAnimation;

        _canEnd = false;

        SetInitialSpeed();

        // Priority is raised for the jump's duration and restored in TerminateInternal.
        _priority = _priorityWhenUsed;

        base.InitiateInternal();
    }

    protected override void TerminateInternal()
    {
        // The lift added by ExtraSpeed is removed so it does not carry into the next behaviour.
        _manager.physicsManager.ApplyExternalImpulse(_rbProxy.velocity - Vector2.up * _extraSpeed);
        _extraSpeed = 0.0f;

        _priority = _initialPriority;

        base.TerminateInternal();
    }

    protected virtual void SetInitialSpeed()
    {
        float inputSide = _manager._controller.GetInputDirection().x;

        // Existing horizontal speed is kept if it is already at least _sidewaySpeed or there is no
        // sideways input; otherwise input sets it to _sidewaySpeed.
        if (Mathf.Abs(_rbProxy.velocity.x) >= Mathf.Abs(_sidewaySpeed) || inputSide == 0)
        {
            _manager.physicsManager.ApplyInternalImpulse(new Vector2(_rbProxy.velocity.x, _jumpSpeed), false);
        }
        else
        {
            _manager.physicsManager.ApplyInternalImpulse(new Vector2(Mathf.Sign(inputSide) * _sidewaySpeed, _jumpSpeed), false);
        }
    }

    public override bool CanExecute()
    {
        if (_manager.physicsManager.isGrounded)
        {
            // Grounded time is refreshed each time eligibility is checked, which gives a 0.15 s
            // grace period after leaving the ground.
            _lastGroundedTime = Time.time;
        }

        if (_manager._controller.GetButtonDown("Jump") && !_manager.physicsManager.isCloseToCeiling && Time.time - _lastGroundedTime < 0.150f)
        {
            // Strong down input still jumps, but only when the ground collider is not touching
            // that layer; otherwise this returns false.
            if (_manager._controller.GetInputDirection().y > -0.7f)
            {
                return true;
            }
            else
            {
                int layermask = 1 << 12; // Layer - platform passable action zone
                if (!_manager.physicsManager._groundCollider.IsTouchingLayers(layermask))
                {
                    return true;
                }
            }
        }

        return false;
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        base.EventTriggered(eventName, eventArg);

        if (eventName == "ExtraSpeed")
        {
            // The argument is parsed with invariant culture, so a decimal point reads the same in
            // every locale; a malformed value throws.
            _extraSpeed = float.Parse(eventArg, System.Globalization.CultureInfo.InvariantCulture);
            _manager.physicsManager.ApplyExternalImpulse(_rbProxy.velocity + (Vector2.up * _extraSpeed));
        }
        else if (eventName == "CanEnd")
        {
            // This unlocks both the end animation and the softer landing condition.
            _canEnd = true;
        }
    }
}
