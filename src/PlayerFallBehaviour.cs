/*
 * Falling state. It runs while vertical speed is not upward, off the ground and not flying, and
 * terminates once that stops holding. Holding the stick down adds extra downward pull. Its
 * animation is picked from an override list matched against the previous behaviour's animation
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerFallBehaviour : PlayerAirBehaviour
{
    private string _defaultAnimationName;

    public float _downSpeedIncrease = 5.0f;
    public List<AnimationOverride> _animationOverrides = new List<AnimationOverride>();

    protected override void Awake()
    {
        // The inspector-set animation is kept so that an override chosen for one fall does not
        // carry into the next.
        _defaultAnimationName = _animationName;
        base.Awake();
    }

    protected override void ExecuteInternal()
    {
        base.ExecuteInternal();

        if (!CanFall())
        {
            Terminate();
        }
    }

    protected override float CalculateVerticalModifier()
    {
        float increase = (_manager._controller.GetInputDirection().y < 0.0f) ? _downSpeedIncrease : 0.0f;
        // This is returned as a per-frame change: with the default 5 at 60 fps, about -0.083 each
        // frame while down is held.
        return -increase * Time.deltaTime;
    }

    protected override void InitiateInternal()
    {
        AnimationOverride anOverride = null;
        if (_manager._lastBehaviour != null)
        {
            // The first matching entry wins. With no match or no previous behaviour, the default
            // name is restored.
            for (int i = 0; i < _animationOverrides.Count; i++)
            {
                if (_animationOverrides[i].fromAnimationName == _manager._lastBehaviour._animationName)
                {
                    anOverride = _animationOverrides[i];
                    break;
                }
            }
        }

        _animationName = anOverride != null ? anOverride.overrideAnimationName : _defaultAnimationName;

        // Without horizontal input the previous facing is kept.
        if (_manager._controller.GetInputDirection().x != 0)
        {
            _direction = _manager._controller.GetInputDirection();
        }
        else
        {
            _direction = _lastActiveDirection;
        }

        _lastActiveDirection = _direction;
    }

    protected virtual bool CanFall()
    {
        return _rbProxy.velocity.y <= 0 && !_manager.physicsManager.isGrounded && !_manager.physicsManager._isFlying;
    }

    public override bool CanExecute()
    {
        return CanFall();
    }
}
