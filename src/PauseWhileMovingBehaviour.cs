/*
 * A timed pause that keeps drifting toward the closest target, easing velocity by _acceleration
 * per second toward a speed capped by the remaining distance.
 */
using UnityEngine;

public class PauseWhileMovingBehaviour : PauseBehaviour
{
	public ObjectTarget _target;
	public float _speed;
	public float _acceleration;

	protected override void ExecuteInternal()
	{

		Vector2 target = (Vector2)_target.GetClosestTarget(transform, float.MaxValue).transform.position;
		Vector2 offset = target - _rbProxy.position;

		_direction = offset.normalized;
		_lastActiveDirection = _direction;

		float d = offset.magnitude;

		// Within one frame's travel of the target the velocity is zeroed, e.g. speed 5 at 0.02 s
		// stops inside 0.1 units.
		if (d > _speed * Time.deltaTime)
		{
			_manager.physicsManager.ChangeVelocityInternal(Vector2.MoveTowards(_rbProxy.velocity,_direction * Mathf.Min(_speed, d), _acceleration * Time.deltaTime));
		}
		else
		{
			_manager.physicsManager.ChangeVelocityInternal(Vector2.zero);
		}
	}
}
