using UnityEngine;

/**
 * Base Air behaviour for sideway movement
 */
public class PlayerAirBehaviour : BaseBehaviour
{
	public float _sidewaySpeed = 5.0f;
	public float _sidewayAdjustSpeed = 5.0f;

	protected override void ExecuteInternal()
	{
		// calculate new horizontal velocity based on top speed (always do >_<)
		float xForcedVelocity = _sidewaySpeed * (_manager._controller.GetInputDirection().x != 0 ? Mathf.Sign(_manager._controller.GetInputDirection().x) : 0);

		// calculate delta velocity between current horizontal and desired horizontal
		float xDeltaVelocity = xForcedVelocity - _rbProxy.velocity.x;

		// if the input is forcing the same direction as current, but slower, keep the current velocity
		if(xForcedVelocity != 0 && Mathf.Sign(xForcedVelocity) == Mathf.Sign(_rbProxy.velocity.x) && Mathf.Abs(xForcedVelocity) < Mathf.Abs(_rbProxy.velocity.x))
			xDeltaVelocity = 0;

		// final horizontal speed is current speed plus adjust speed applied (clamped to 0 base of delta)
		float xVelocity = _rbProxy.velocity.x + Mathf.Min(_sidewayAdjustSpeed * Time.deltaTime, Mathf.Abs(xDeltaVelocity)) * Mathf.Sign(xDeltaVelocity);

		if (xForcedVelocity != 0)
		{
			_direction = new Vector2(xForcedVelocity, 0);
			_lastActiveDirection = _direction;
		}

		_manager.physicsManager.ChangeVelocityInternal(new Vector2(xVelocity, _rbProxy.velocity.y + CalculateVerticalModifier()));
	}

	/**
	 * Implement this method to be executed everyframe, so that an inheriting behaviour can have a custom up/down velocity calculated
	 */
	virtual protected float CalculateVerticalModifier()
	{
		return 0;
	}
}
