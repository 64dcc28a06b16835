/*
 * Glide built on the fall state. It starts only while Jump is held, the stick is not pushed down
 * past -0.6, no ceiling is close, and the player is already falling faster than the set threshold.
 * It then fixes the descent speed, freezes regeneration and flags flying until Jump is released or
 * down is pushed. A turn plays the turn animation, which hands back to the loop when it completes.
 */
using UnityEngine;

public class PlayerGlideBehaviour : PlayerFallBehaviour
{
    public string _glideLoopAnimation;
    public string _glideTurnAnimation;

    private float _activeHorizontalDirection;
    public float _fallSpeed = 2.0f;

    protected override void InitiateInternal()
    {
        _manager.physicsManager._isFlying = true;

        base.InitiateInternal();
        // The heading is stored separately so later input can be compared to it to detect turns.
        _activeHorizontalDirection = _lastActiveDirection.x;

        _manager._controller.freezeRegeneration = true;
    }

    protected override void ExecuteInternal()
    {
        base.ExecuteInternal();

        if (_manager._controller.GetButton("Jump") == false || _manager._controller.GetInputDirection().y <= -0.6f)
        {
            Terminate();
        }
        else
        {
            // Any horizontal input whose sign opposes the stored heading counts as a turn. A
            // further turn during the turn clip restarts it when the two clips differ.
            if (_direction.x != 0 && Mathf.Sign(_direction.x) != Mathf.Sign(_activeHorizontalDirection))
            {
                _activeHorizontalDirection = _direction.x;

                if (_animationName != _glideTurnAnimation)
                {
                    _animationName = _glideTurnAnimation;
                }
                else if (_glideTurnAnimation != _glideLoopAnimation)
                {
                    _restartAnim = true;
                }
            }

            Vector2 v = _rbProxy.velocity;
            // Descent scales with gravityScale but is at least _fallSpeed: the default 2 with
            // scale 3 gives -6, and with scale 0.5 gives -2.
            v.y = -_fallSpeed * Mathf.Max(1.0f, _rbProxy.gravityScale);
            _manager.physicsManager.ApplyExternalImpulse(v);
        }
    }

    protected override float CalculateVerticalModifier()
    {
        // Returning zero disables the fall state's down-input acceleration.
        return 0.0f;
    }

    protected override void AnimationComplete()
    {
        if (_animationName != _glideLoopAnimation)
        {
            _animationName = _glideLoopAnimation;
        }
        else
        {
            base.AnimationComplete();
        }
    }

    protected override void TerminateInternal()
    {
        _manager.physicsManager._isFlying = false;
        _manager._controller.freezeRegeneration = false;
        base.TerminateInternal();
    }

    /// <summary>
    /// The flying check is dropped because this state sets _isFlying itself, and the base
    /// ExecuteInternal would otherwise end it on the first frame.
    /// </summary>
    protected override bool CanFall()
    {
        return _rbProxy.velocity.y <= 0 && !_manager.physicsManager.isGrounded;
    }

    public override bool CanExecute()
    {
        return base.CanExecute() && _manager._controller.GetButton("Jump") && _manager._controller.GetInputDirection().y > -0.6f && !_manager.physicsManager.isCloseToCeiling && _rbProxy.velocity.y < -5.1000004f;
    }
}
