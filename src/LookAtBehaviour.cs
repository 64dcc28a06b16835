/*
 * Faces the closest target: the direction is set at initiation and, unless _onlyLookAtAtStart is
 * set, recomputed each execute step before the base step.
 */
using UnityEngine;

public class LookAtBehaviour : BaseBehaviour {
	
	/* Unity Editor Members */

	public ObjectTarget _targetObject;
	public bool _onlyLookAtAtStart = false;
	
	/* Unity Methods */
	
	protected override void ExecuteInternal() {
		if(!_onlyLookAtAtStart) {
			// Normalised vector from the body to the target; float.MaxValue sets no range limit.
			_direction = ((Vector2)_targetObject.GetClosestTarget(transform, float.MaxValue).transform.position - _rbProxy.position).normalized;
			_lastActiveDirection = _direction;
		}

		base.ExecuteInternal();
	}
	
	protected override void InitiateInternal() {
		_direction = ((Vector2)_targetObject.GetClosestTarget(transform, float.MaxValue).transform.position - _rbProxy.position).normalized;
        _lastActiveDirection = _direction;
		
		base.InitiateInternal();
	}
}
