/*
 * Flies to a point above ground near the target. Each start scales the stored values by a random
 * factor within ±_followRandomness and adds a random ground offset. While falling, the target
 * acceleration is ten times the base value, reached at a capped rate. The heading's vertical part
 * is scaled by _verticalBias. The run ends when the body is airborne, high enough, horizontally
 * close and above layer 14 ground, or when horizontally within one frame of travel otherwise.
 */
using UnityEngine;

public class FlyToGroundNearTargetBehaviour : FlyToTargetBehaviour
{
	public float _followRandomness;
	public float _randomGroundOffset;

	public float _verticalBias = 2f;

	public float _endXDistance = 7f;
	public float _accelerationAdjustRateWhenFalling = 500f;
	
	private float _initialSpeed;
	private float _initialEndXDistance;
	private float _initialVerticalBias;
	private float _initialDirectionChangeDelay;
	private float _initialGroundOffset;

	private float _effectiveAcceleration;

	protected override void Awake()
	{
		// These values are captured once, so per-run randomization never compounds across runs.
		_initialVerticalBias = _verticalBias;
		_initialEndXDistance = _endXDistance;
		_initialSpeed = _speed;
		_initialDirectionChangeDelay = _directionChangeDelay;
		_initialGroundOffset = _groundOffset;
		
		base.Awake();
	}
	
	protected override void InitiateInternal()
	{
		// For example, a bias of 2, randomness of 0.25 and a random value of 1 give 2 × 1.25 =
		// 2.5.
		_verticalBias = _initialVerticalBias*(1+Mathf.Lerp(-_followRandomness, _followRandomness, UnityEngine.Random.value));
		_speed = _initialSpeed*(1+Mathf.Lerp(-_followRandomness, _followRandomness, UnityEngine.Random.value));
		_endXDistance = _initialEndXDistance*(1+Mathf.Lerp(-_followRandomness, _followRandomness, UnityEngine.Random.value));
		_directionChangeDelay = _initialDirectionChangeDelay*(1+Mathf.Lerp(-_followRandomness, _followRandomness, UnityEngine.Random.value));
		_groundOffset = _initialGroundOffset + UnityEngine.Random.value*_randomGroundOffset;

		_effectiveAcceleration = _acceleration;
		
		base.InitiateInternal();
	}
	
	protected override float GetAcceleration ()
	{
		float desiredAccel = _rbProxy.velocity.y < 0f ? base.GetAcceleration()*10f : base.GetAcceleration();
		float diff = desiredAccel - _effectiveAcceleration;
		// The change is capped per frame; for example, current 10, desired 100, rate 500 and dt
		// 0.02 give a step of 10, reaching 20.
		_effectiveAcceleration += Mathf.Clamp (diff, -Time.deltaTime * _accelerationAdjustRateWhenFalling, Time.deltaTime * _accelerationAdjustRateWhenFalling);
		return _effectiveAcceleration;
	}
	
	protected override Vector2 GetNewDirection (Vector2 closestTarget)
	{
		Vector2 normalToTarget = base.GetNewDirection (closestTarget);
		// For example, (0.6, 0.8) with a bias of 2 becomes (0.6, 1.6), which normalizes to about
		// (0.35, 0.94).
		return new Vector2 (normalToTarget.x, normalToTarget.y*_verticalBias).normalized;
	}
	
	protected override bool CheckEndCondition (Vector2 followPoint)
	{
		float distanceBetweenXPoints = Mathf.Abs(_rbProxy.position.x - followPoint.x);
		// This applies when airborne, off walls, at least 75% of the ground offset above the
		// follow point and within _endXDistance horizontally.
		if (!_manager.physicsManager.isGrounded && !_manager.physicsManager.isTouchingWall && _rbProxy.position.y >= followPoint.y + _groundOffset*0.75f && distanceBetweenXPoints < _endXDistance)
		{
			int layerMask = GameUtil.GetLayerMaskFromLayer (14);
			// The ray reaches 5 units below the closest target's height, so ground near the
			// target's level ends the run.
			RaycastHit2D hit = Physics2D.Raycast(_rbProxy.position, Vector2.down, _rbProxy.position.y - _target.GetClosestTarget(transform, float.MaxValue).transform.position.y + 5f, layerMask);
			
			if (hit.collider != null)
			{
				return true;
			}
		}
		else if (distanceBetweenXPoints < Time.deltaTime*_speed)
		{
			// Outside that case, the run ends once the horizontal gap is under one frame of
			// travel.
			return true;
		}

		return false;
	}
}
