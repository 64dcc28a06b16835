/*
 * Wall-run variant that refreshes air attack and double jump and sets the physics flying flag
 * while active. Starting in the air plays an intro clip and waits for InAnimFinished before the
 * animation follows vertical speed. Starting on the ground skips the intro and climbs up
 * automatically while the stick stays above the stop threshold with some horizontal push. Climb
 * speed is snapped to full up, full down or stop.
 */
using UnityEngine;

public class PlayerCorruptedWallRun : PlayerWallRunBehaviour
{
    public string _inAnim;
    public string _idleAnim;
    public string _upAnim;
    public string _downAnim;

	private bool _inAnimDone;
	private bool _automaticRunUp = false;

	protected override void InitiateInternal()
	{
		base.InitiateInternal();

        _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_AIR_ATTACK);
        _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_DOUBLE_JUMP);
        _manager.physicsManager._isFlying = true;

        // go up instantly if this ability is used on the ground
        if (_manager.physicsManager.isGrounded)
        {
            _animationName = _upAnim;
            _inAnimDone = true;
			_automaticRunUp = true;
        }
        else
        {
            _animationName = _inAnim;
            _inAnimDone = false;
			_automaticRunUp = false;
        }
	}
	
	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();

        if (_inAnimDone)
            UpdateWallClimbRunAnimation();
	}

    protected override void TerminateInternal()
    {
        base.TerminateInternal();

        _manager.physicsManager._isFlying = false;
    }

	protected override float GetActiveClimbSpeed()
	{
		// Once the stick leaves the automatic condition, _automaticRunUp turns off for the rest of
		// this run.
		Vector2 direction = _manager._controller.GetInputDirection();

        // we escape the deadzone upwards. Now we need to constantly go up.
        // this one frame switch was a very edge case fix that might be problematic in some cases. We'll see
		if (direction.y > _stopTreshold && _automaticRunUp && Mathf.Abs(direction.x) > 0.2f)
			direction.y = 1;
        else
			_automaticRunUp = false;

        // Example: an input y of 0.3 becomes 1 and gives _climbSpeed, while -0.1 becomes 0 and
        // stops the climb.
        if (Mathf.Abs(direction.y) > 0.25f)
            direction.y = Mathf.Sign(direction.y);
        else
            direction.y = 0;

		return direction.y * _climbSpeed;
	}

    public override bool CanExecute()
    {
        // Requires enough energy for one fixed step of the per-second cost; for example, 10 per
        // second at 0.02 seconds needs 0.2.
        return _manager._controller.energy >= (_energyCostPerSecond * Time.fixedDeltaTime) && CanWallRun();
    }

	private void UpdateWallClimbRunAnimation()
	{
        if (_rbProxy.velocity.y > 0)
        {
            _animationName = _upAnim;
        }
        else if (_rbProxy.velocity.y < 0)
        {
            _animationName = _downAnim;
        }
        else if (_animationName != _inAnim)
        {
           // At zero vertical speed the intro clip is left playing, and any other clip becomes
           // idle.
           _animationName = _idleAnim;
        }
	}

    protected override void EventTriggered(string eventName, string eventArg)
    {
        base.EventTriggered(eventName, eventArg);

        if (eventName == "InAnimFinished")
        {
            _inAnimDone = true;
        }
    }
}
