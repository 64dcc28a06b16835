/*
 * Flies toward a target with the body collider disabled and the flying flag set, restoring both on
 * termination. The heading aims at the target raised by _groundOffset. The aim height never drops
 * below the target height sampled at the last update, which refreshes only every
 * _directionChangeDelay seconds.
 */
using UnityEngine;

public class FlyToTargetBehaviour : MoveTowardTargetBehaviour
{
	public float _groundOffset;
	public float _directionChangeDelay;

	private Vector2 _lastUsedDirection;
	private float _lastDirectionUpdateTime;

	protected override Vector2 GetNewDirection (Vector2 closestTarget)
	{
		if (Time.timeSinceLevelLoad - _lastDirectionUpdateTime >= _directionChangeDelay)
		{
			_lastUsedDirection = closestTarget;
			_lastDirectionUpdateTime = Time.timeSinceLevelLoad;
		}

		// For example, target (10, 2), last sampled y 5, offset 1 and position (0, 0) aim at (10,
		// 6).
		return (new Vector2(closestTarget.x, Mathf.Max(closestTarget.y, _lastUsedDirection.y))+_groundOffset*Vector2.up-_rbProxy.position).normalized;
	}

	protected override void InitiateInternal()
	{
		//Reset the direction change timer
		_lastDirectionUpdateTime = Time.timeSinceLevelLoad-_lastDirectionUpdateTime;
		_manager.physicsManager._bodyCollider.enabled = false;
		_manager.physicsManager._isFlying = true;
		
		base.InitiateInternal ();
	}

	protected override void TerminateInternal()
	{
		_manager.physicsManager._bodyCollider.enabled = true;
		_manager.physicsManager._isFlying = false;
		
		base.TerminateInternal ();
	}
}
