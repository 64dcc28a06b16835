/*
 * Each tick, passes the closest target's position and offset to the one-way platform manager
 * before running the base idle behaviour.
 */
using UnityEngine;

public class FallThroughIdleBehaviour : BaseBehaviour
{
	public ObjectTarget _target;
	public MonsterOneWayPlatformManager _oneWayPlatformManager;

	protected override void ExecuteInternal ()
	{
		GameObject target = _target.GetClosestTarget (transform, float.MaxValue);
		_oneWayPlatformManager._targetLocation = target.transform.position;
		_oneWayPlatformManager._distanceToTarget = target.transform.position-transform.position;
		
		base.ExecuteInternal ();
	}
}
