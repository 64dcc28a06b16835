/*
 * Do-once behaviour that also needs the closest target from _target within _distance; a missing
 * ObjectTarget or no match blocks it.
 */
using UnityEngine;

public class InRangeDoOnceBehaviour : DoOnceBehaviour {
	
	/* Unity Editor Members */

	public ObjectTarget _target;
	public float _distance;

	public override bool CanExecute() {
		if(!base.CanExecute())
			return false;

		if(_target == null)
			return false;

		GameObject target = _target.GetClosestTarget(transform, _distance);
		if(target == null)
			return false;

		Vector2 distance = target.transform.position - transform.position;

		return distance.sqrMagnitude <= _distance * _distance;	
	}
}
