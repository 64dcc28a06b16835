/*
 * Flies to a random point in the wander zone within _maxDistanceFromTarget of the closest target,
 * trying 20 samples and otherwise using the target's or its own position. It can always execute.
 */
using UnityEngine;

public class FlyingZoneWanderBehaviour : MoveTowardTargetBehaviour {

	/* Unity Editor Members */

	public Transform _wanderZone;
	
	/* Members */

	private Vector2 _point;
	public float _maxDistanceFromTarget = 30f;

	protected override void InitiateInternal() {
		var closest = _target.GetClosestTarget(transform, _distance);
		Vector2 targetPosition = closest != null ? (Vector2)closest.transform.position : (Vector2)transform.position;

		_point = targetPosition;

		for(int i = 0; i < 20; i++) {
			Vector2 random = CollidersSpawner.FindRandomPointInColliders(_wanderZone, false);

			// E.g. with 30 units, a sample 40 units from the target is rejected and another is
			// tried.
			if((random - targetPosition).sqrMagnitude <= _maxDistanceFromTarget * _maxDistanceFromTarget) {
				_point = random;
				break;
			}
		}
        
		base.InitiateInternal();
	}

	protected override Vector2 GetTargetPoint() {
		return _point;
	}

	public override bool CanExecute() {
		return true;
	}
}
