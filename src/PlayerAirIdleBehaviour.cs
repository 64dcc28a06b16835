using UnityEngine;

/**
 * Player behaviour for being airborne.
 * Can go to any state (attacking, dashing, etc) and adjust idle animation accordingly
 */
public class PlayerAirIdleBehaviour : PlayerAirBehaviour
{
    public float _downSpeedIncrease = 5.0f;
    public float _refreshDoubleJumpSpeed = 10.0f;

	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();
		
		if( _manager.physicsManager.isGrounded )
			Terminate();
	}

	protected override float CalculateVerticalModifier ()
	{
		// slow velocity downwards to end jumps
        float velocityDownMod = _manager._controller.GetInputDirection().y < 0 ? _downSpeedIncrease : 0.0f;

        return -velocityDownMod * Time.deltaTime;
	}

	protected override void InitiateInternal()
	{
		// if current input is providing direction, use it
		if (_manager._controller.GetInputDirection().x != 0) 
		{
			_direction = _manager._controller.GetInputDirection();
		} 
		else // else, use last known direction
		{
			_direction = _lastActiveDirection;
		}

		_lastActiveDirection = _direction;

        // Entering this state while still rising refreshes the air attacks. Rising faster than
        // _refreshDoubleJumpSpeed also refreshes the double jump.
        if (_rbProxy.velocity.y > 0.0f)
        {
            _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_AIR_ATTACK);  // support for double jump. All attack abilities are to be refreshed
            if (_rbProxy.velocity.y > _refreshDoubleJumpSpeed)
                _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_DOUBLE_JUMP);  // support for double jump
        }
	}
	
	/**
	 * Immediate is used as fallback
	 */
	public override bool CanExecute()
	{
		return !_manager.physicsManager.isGrounded;
	}
}
