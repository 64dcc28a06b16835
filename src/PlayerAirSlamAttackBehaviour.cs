/*
 * Extends the slam attack with mid-air motion. Each frame, after the base slam logic runs, it
 * skips its own physics while a release animation plays and switches to the ground animation on
 * landing. Otherwise it eases horizontal speed toward a target and shapes vertical speed in two
 * phases: for the first _slowDownTime seconds vertical speed is moved toward the target, and after
 * that only a scaled share of world gravity is added. The timer is cleared on termination, so each
 * slam starts the slow-down phase fresh.
 */
using UnityEngine;

public class PlayerAirSlamAttackBehaviour : PlayerSlamAttackBehaviour
{
    public float _horizontalSlowDownSpeed = 30;
    public float _verticalSlowDownSpeed = 50;
    public float _slowDownTime = 2.0f;
    public Vector2 _targetSlowdownSpeed = Vector2.zero;
    public string _groundAnimationName;
    [Range(0f, 1f), Tooltip("0.0 means no gravity")]
    public float _gravityModifier;

    private float _slowDownTimer;

	protected override void TerminateInternal()
	{
		base.TerminateInternal();

        _slowDownTimer = 0.0f;	
	}

    protected override void ExecuteInternal()
    {
        base.ExecuteInternal();

        if (_animationName == _releaseAnim ||
            _animationName == _strongerReleaseAnim)
            return;

        if (_manager.physicsManager.isGrounded && _animationName != _groundAnimationName)
            _animationName = _groundAnimationName;

        Vector2 velocity = _rbProxy.velocity;
        velocity.x = Mathf.MoveTowards(_rbProxy.velocity.x, _targetSlowdownSpeed.x, _horizontalSlowDownSpeed * Time.deltaTime);

        // Example: with _verticalSlowDownSpeed 50 and a deltaTime of 0.02, vertical speed moves at
        // most 1 unit toward _targetSlowdownSpeed.y per frame.
        if (_slowDownTimer <= _slowDownTime)
        {
            // increment the Y SPEED until it reaches the target speed
            velocity.y = Mathf.MoveTowards(_rbProxy.velocity.y, _targetSlowdownSpeed.y, _verticalSlowDownSpeed * Time.deltaTime);
            // While not moving upward, the world gravity term is also added on top of that step.
            if (_rbProxy.velocity.y <= 0)
                velocity.y += GameConst.WORLD_GRAVITY * Time.deltaTime;
            _slowDownTimer += Time.deltaTime;
        }
        else
        {
            // A _gravityModifier of 0 leaves vertical speed unchanged, and 1 applies the full
            // world gravity term each frame.
            velocity.y += _gravityModifier * GameConst.WORLD_GRAVITY * Time.deltaTime;
        }

        _manager.physicsManager.ChangeVelocityInternal(velocity);
    }

    protected override bool CheckGroundedSmashCondition()
    {
        // The smash condition holds only while airborne.
        return !_manager.physicsManager.isGrounded;
    }

	protected override float GetDeccelerationSpeed()
	{
		return 0;
	}

    protected override void EventTriggered(string eventName, string eventArg)
    {

        switch (eventName)
        {
            case "CanReleaseCharge":
                _canRelease = true;
                break;
            case "StrongerCharge":
                _strongerCharge = true;
                break;
        }
    }
}
