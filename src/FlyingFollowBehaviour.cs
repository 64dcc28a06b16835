/*
 * Moves toward a target with speed, acceleration and an offset around the target all randomised
 * per run, stopping when close enough or once the point is beyond _distance. Base values are
 * captured in Awake so each initiation scales the inspector values instead of compounding.
 */
using UnityEngine;

public class FlyingFollowBehaviour : MoveTowardTargetBehaviour {

	/* Unity Editor Fields */

	public float _minOffsetValue = 0;
	public float _maxOffsetValue = 12;
	// Chance that object will be force above on the flight
	public float _forceAboveChance = 0.5f;
	public float _endDistanceTreshold = 0.0f;

    // 0 - no randomness, 1 - full randomness
    public float _followRandomness = 0.2f;

	/* Members */

	private Vector2 _randomOffset;
	
	private float _initialSpeed;
	private float _initialAcceleration;
	
	/* Unity Methods */

	protected override void Awake() {
		_initialSpeed = _speed;
		_initialAcceleration = _acceleration;

		base.Awake();
	}

	protected override void InitiateInternal() {
        
		// The factor lies between 1 - randomness and 1 + randomness; with 0.2 and speed 10, speed
		// lands between 8 and 12.
		_speed = _initialSpeed * (1 + Mathf.Lerp(-_followRandomness, _followRandomness, UnityEngine.Random.value));
		_acceleration = _initialAcceleration * (1 + Mathf.Lerp(-_followRandomness, _followRandomness, UnityEngine.Random.value));
        
		// A unit direction; passing the chance test flips y to be non-negative so the object sits
		// above the target.
		_randomOffset = UnityEngine.Random.insideUnitCircle.normalized;

		if(UnityEngine.Random.value <= _forceAboveChance) {
			_randomOffset = new Vector2(_randomOffset.x, Mathf.Abs(_randomOffset.y));
		}

		// Length is _minDistance plus a value in the offset range; with _minDistance 2 and the
		// defaults, 2 to 14.
		_randomOffset *= _minDistance + Mathf.Lerp(_minOffsetValue, _maxOffsetValue, UnityEngine.Random.value);
        
		base.InitiateInternal();
	}

	protected override void TerminateInternal() {
		// Zero velocity so the object does not keep drifting after it stops.
		_manager.physicsManager.ChangeVelocityInternal(Vector2.zero);
        
		base.TerminateInternal();
	}

	protected override bool CheckEndCondition(Vector2 followPoint) {
        float distance = (_rbProxy.position - followPoint).magnitude;
        
        // One frame of travel is added to the threshold so a point reached within this frame is
        // not overshot.
        if (distance <= _endDistanceTreshold + _speed*Time.deltaTime) {
            return true;
        }
		
        return (followPoint-_rbProxy.position).sqrMagnitude > _distance * _distance;
	}

	protected override Vector2 GetModifiedTargetPoint() {
		Vector2 targetPoint = GetTargetPoint();
		Vector2 modifiedTargetPoint = targetPoint + _randomOffset;
		 
		// Casts along the offset against layer 16; on a hit the point is pulled 3 units back
		// toward the target from the hit point.
		var hit = Physics2D.Linecast(targetPoint, targetPoint + _randomOffset, GameUtil.GetLayerMaskFromLayer(16));
		if(hit.collider != null) {
			modifiedTargetPoint =  hit.point - (hit.point - targetPoint).normalized * 3;
		}

		return modifiedTargetPoint;
	}
}
