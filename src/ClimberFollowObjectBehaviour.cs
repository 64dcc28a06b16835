/*
 * Drives a climbing pursuer toward the closest target across floors, walls and ceilings. Each
 * tick, ExecuteInternal may re-roll the speed and then picks a target, which is a decoy point for
 * two seconds after the climber got stuck. No more than every 0.1 s it refreshes line of sight and
 * the climbing plan (_effectiveTarget, _hasWallTarget and the flying flag). UpdateDirection then
 * turns that plan into _direction every tick, before the base class moves the body.
 * InitiateInternal multiplies gravity by 4 and TerminateInternal divides it back, and CanExecute
 * refuses for 1.5 s after a stuck timeout.
 */
using UnityEngine;

public class ClimberFollowObjectBehaviour : MoveBehaviour
{
	public ObjectTarget _target;
	public MonsterOneWayPlatformManager _oneWayPlatformManager;

	public float _minSpeed;
	public float _maxSpeed;

	public string _groundAnim = "Run";
	public string _wallAnim = "Wall_Run";
	public string _ceilingAnim = "Ceiling_Run";

	/// <summary>
	/// At or beyond this distance from a real target, execution terminates and CanExecute refuses.
	/// </summary>
	public float _maxDistance = 50f;
	/// <summary>
	/// Seconds between random re-rolls of _speed within [_minSpeed, _maxSpeed].
	/// </summary>
	public float _changeSpeedTime = 4f;
	/// <summary>
	/// Scale given to a wall sensor collider while that wall is touched during a climb.
	/// </summary>
	public float _climbingCornerHelpMutliplier = 2f;

	/// <summary>
	/// Horizontal sign used when crawling along a ceiling; 0 means not chosen yet, and the first
	/// wall choice or wall contact sets it.
	/// </summary>
	private float _ceilingDirection = 1;
	private bool _hasLineOfSight = true;
	private Vector2 _effectiveTarget;
	/// <summary>
	/// Offset to the target captured while it was visible, reused to keep heading the same way once
	/// sight is lost.
	/// </summary>
	private Vector2 _noLOSDirection;
	private bool _hasWallTarget;
	private Vector2 _lastPosition;
	/// <summary>
	/// Accumulates time while the body moves less than 75% of its expected distance; past 0.25 s
	/// the run is treated as stuck.
	/// </summary>
	private float _timeoutTimer;
	private float _changeSpeedTimer;
	/// <summary>
	/// Child object used as a decoy target while _alternativeTargetTimer is positive.
	/// </summary>
	private GameObject _alternativeTarget;
	private float _alternativeTargetTimer;
	/// <summary>
	/// CanExecute refuses until 1.5 s have passed since this time.
	/// </summary>
	private float _activationLockStartTime;
	/// <summary>
	/// A value of -1 marks the first refresh as pending, which also triggers the random stagger in
	/// ExecuteInternal.
	/// </summary>
	private float _lastUpdateTime;

	/// <summary>
	/// Reused hit buffer, so each scan reads at most 10 hits.
	/// </summary>
	private RaycastHit2D[] _raycastHits = new RaycastHit2D[10];

	private const float RAYCAST_UPDATE_RATE = 0.1f;

	protected override void Awake()
	{
		_alternativeTarget = new GameObject();
		_alternativeTarget.name = "alternativeTarget";
		_alternativeTarget.transform.parent = transform;
		
		base.Awake();
	}

	protected override void OnEnable()
	{
		// Backdating by 1.5 s means the lock in CanExecute has already expired, so enabling the
		// behaviour never delays its first activation.
		_activationLockStartTime = Time.timeSinceLevelLoad-1.5f;
		
		base.OnEnable();
	}

	protected override void InitiateInternal ()
	{
		_animationName = _groundAnim;
		
		_hasLineOfSight = false;
		_hasWallTarget = false;
		_noLOSDirection = Vector2.zero;
		_effectiveTarget = Vector2.zero;
		// Paired with the divide by 4 in TerminateInternal; both must run once per run or gravity
		// drifts.
		_rbProxy.gravityScale *= 4;
		// A far-away start makes the first stuck check see a large move, so it never counts toward
		// the timeout.
		_lastPosition = Vector2.one*10000;
		_timeoutTimer = 0;
		_changeSpeedTimer = 0;
		// For example, min 4, max 8 and a random value of 0.25 give a speed of 5.
		_speed = Mathf.Lerp (_minSpeed, _maxSpeed, UnityEngine.Random.value);
		_ceilingDirection = 0;
		_lastUpdateTime = -1f;
		
		base.InitiateInternal();
	}

	void UpdateLineOfSight (GameObject target)
	{
		// The blocking layer depends on height: layer 14 when the climber is below the target,
		// layer 16 otherwise.
		int mask = transform.position.y < (target).transform.position.y ? GameUtil.GetLayerMaskFromLayer(14) : GameUtil.GetLayerMaskFromLayer(16);
		RaycastHit2D hit = Physics2D.Linecast(_rbProxy.position, target.transform.position, mask);
		// Any collider on the chosen layer between body and target counts as blocked sight.
		_hasLineOfSight = hit.collider == null;	
	}

	/// <summary>
	/// Called at most every 0.1 s. It chooses between climbing (find a wall, go up it) and walking
	/// toward the target, and writes _effectiveTarget, _hasWallTarget, the flying flag and the
	/// animation for UpdateDirection to use.
	/// </summary>
	void UpdateClimberMovement (GameObject target)
	{
		_animationName = _groundAnim;

		// Climbing starts once the target is more than 4 units higher while it is visible and no
		// wall is chosen, and more than 2 units otherwise.
		float heightOffset = _hasLineOfSight && !_hasWallTarget ? 4f : 2f;
		if (((!_manager.physicsManager._isFlying || _manager.physicsManager.isCloseToCeiling) && target.transform.position.y - transform.position.y > heightOffset) ||
		    (_manager.physicsManager._isFlying && !_manager.physicsManager.isCloseToCeiling))
		{
			if (_hasWallTarget)
			{
				// The chosen wall counts as reached when the horizontal gap is under one frame of
				// travel; for example, speed 6 and dt 0.02 give 0.12 units.
				if (Mathf.Abs (_effectiveTarget.x - transform.position.x) < _speed*Time.deltaTime) {
					_hasWallTarget = false;
				}
			}

			if (!_manager.physicsManager.isTouchingWall && !_hasWallTarget)
			{
				int mask = 1024; //Needs to not work over wall platforms
				int passThroughMask = 4096;
				RaycastHit2D leftHit = Physics2D.Raycast (transform.position, Vector2.left, float.MaxValue, mask);
				RaycastHit2D rightHit = Physics2D.Raycast (transform.position, Vector2.right, float.MaxValue, mask);

				// MaxValue marks a side with no wall, so that side loses the comparison.
				float leftDistance = float.MaxValue;
				float rightDistance = float.MaxValue;
				if (leftHit.collider != null)
				{
					// Distance runs from the wall hit to the target's x, so the wall nearer the
					// target wins, not the one nearer the climber.
					leftDistance = Mathf.Abs (leftHit.point.x - target.transform.position.x);

					// Rescans up to the wall on the pass-through mask; the first hit with an
					// upward-facing normal, in returned order, replaces the distance using its own
					// x.
					int ceilingTest = Physics2D.RaycastNonAlloc (transform.position, Vector2.left, _raycastHits, leftHit.distance, passThroughMask);
					for (int i = 0; i < ceilingTest; i++)
					{
						RaycastHit2D hit = _raycastHits[i];
						if (hit.normal.y > 0)
						{
							leftDistance = Mathf.Abs (hit.point.x - target.transform.position.x);
							break;
						}
					}
				}
				if (rightHit.collider != null)
				{
					rightDistance = Mathf.Abs (rightHit.point.x - target.transform.position.x);

					int ceilingTest = Physics2D.RaycastNonAlloc (transform.position, Vector2.right, _raycastHits, rightHit.distance, passThroughMask);
					for (int i = 0; i < ceilingTest; i++)
					{
						RaycastHit2D hit = _raycastHits[i];
						if (hit.normal.y > 0)
						{
							rightDistance = Mathf.Abs (hit.point.x - target.transform.position.x);
							break;
						}
					}
				}
				// Ties, including no wall on either side, go to the right-hand hit.
				if (leftDistance < rightDistance)
				{
					_effectiveTarget = leftHit.point;
					// Only the first choice fixes the ceiling direction: a left wall gives +1, a
					// right wall gives -1.
					if (_ceilingDirection == 0f)
					{
						_ceilingDirection = 1f;
					}
				}
				else
				{
					_effectiveTarget = rightHit.point;
					if (_ceilingDirection == 0f)
					{
						_ceilingDirection = -1f;
					}
				}
				_hasWallTarget = true;
			}

			if (_manager.physicsManager.isTouchingWall)
			{
				_manager.physicsManager._isFlying = true;
				// While on a wall, the climber aims 5 units up and 1 unit horizontally toward the
				// target, and flying is switched on so vertical movement is kept.
				_effectiveTarget = (Vector2)transform.position + new Vector2(Mathf.Sign(target.transform.position.x - transform.position.x), 5f);
				_animationName = _wallAnim;
			}
			else
			{
				_manager.physicsManager._isFlying = false;
			}
		}
		else
		{
			// When walking, the climber aims straight at the target while it is visible, or when
			// no offset is stored yet, and refreshes the stored offset.
			if (_hasLineOfSight || _noLOSDirection == Vector2.zero)
			{
				_effectiveTarget = target.transform.position;
				_noLOSDirection = target.transform.position - transform.position;
			}
			else
			{
				// This keeps the stored heading matching the current motion; for example, an
				// offset of (-3, 1) while moving right becomes (3, 1). Mathf.Sign treats a
				// velocity of 0 as positive.
				if (Mathf.Sign(_rbProxy.velocity.x) != Mathf.Sign(_noLOSDirection.x)) {
					_noLOSDirection.x = -_noLOSDirection.x;
				}
				
				_effectiveTarget = transform.position + (Vector3)_noLOSDirection;
			}
			
			_manager.physicsManager._isFlying = false;
			_hasWallTarget = false;
		}

		Debug.DrawLine (transform.position, _effectiveTarget, Color.green);
	}

	/// <summary>
	/// Runs every tick and converts _effectiveTarget into _direction, depending on the flying and
	/// ceiling state.
	/// </summary>
	void UpdateDirection (GameObject target)
	{
		_direction = _effectiveTarget-(Vector2)transform.position;

		if (_oneWayPlatformManager != null)
		{
			_oneWayPlatformManager._targetLocation = target.transform.position;
			_oneWayPlatformManager._distanceToTarget = target.transform.position-transform.position;
		}

		// On the ground, movement is horizontal only, and the wall sensors return to normal size.
		if (!_manager.physicsManager._isFlying)
		{
			// Reset columns scale to fix incrisable issue related to closest target bug in collider proxy
			_direction.y = 0f;
			_manager.physicsManager._wallLeftCollider.transform.localScale = Vector3.one;
			_manager.physicsManager._wallRightCollider.transform.localScale = Vector3.one;
		}
		else
		{
			// When exactly one wall is touched below the ceiling, the ceiling direction points
			// away from that wall: a left wall gives +1.
			if (!_manager.physicsManager.isCloseToCeiling && _manager.physicsManager.isTouchingLeftWall ^ _manager.physicsManager.isTouchingRightWall)
			{
				_ceilingDirection = _manager.physicsManager.isTouchingLeftWall ? 1f : -1f;
			}

			_direction.x = 0f;

			if (_manager.physicsManager.isTouchingLeftWall)
			{
				// Enlarged sensors keep wall contact while rounding a corner onto the ceiling.
				_manager.physicsManager._wallLeftCollider.transform.localScale = Vector3.one*_climbingCornerHelpMutliplier;
			}
			if (_manager.physicsManager.isTouchingRightWall)
			{
				_manager.physicsManager._wallRightCollider.transform.localScale = Vector3.one*_climbingCornerHelpMutliplier;
			}
		}

		// Normalizing happens before the ceiling override, so on a ceiling the direction is (±1,
		// 0.5), not unit length, and (0, 0.5) if no ceiling direction was chosen.
		_direction.Normalize();
		if (_manager.physicsManager.isCloseToCeiling)
		{
			_direction.x = _ceilingDirection;
			_direction.y = 0.5f;

			if (!_manager.physicsManager._bodyCollider.IsTouchingLayers(1024))
			{
				// Whenever the body collider misses the 1024 mask, the body is nudged up 0.1 units
				// each tick, which keeps it pressed against the ceiling.
				_rbProxy.position += Vector2.up*RAYCAST_UPDATE_RATE;
			}

			_animationName = _ceilingAnim;
		}
	}

	protected override void ExecuteInternal()
	{
		_changeSpeedTimer += Time.deltaTime;
		if (_changeSpeedTimer > _changeSpeedTime)
		{
			_changeSpeedTimer = 0f;
			_speed = Mathf.Lerp (_minSpeed, _maxSpeed, UnityEngine.Random.value);
		}

		GameObject target = null; 
		// The decoy stays the target until its two-second timer runs out.
		if (_alternativeTargetTimer > 0)
		{
			target = _alternativeTarget;
			_alternativeTargetTimer -= Time.deltaTime;
		}
		else
		{
			target = _target.GetClosestTarget (transform, float.MaxValue);
		}

		if ((Time.time - _lastUpdateTime) > RAYCAST_UPDATE_RATE)
		{
			UpdateLineOfSight (target);
			UpdateClimberMovement (target);
			// The first refresh stores a time up to 0.1 s in the past, which staggers instances;
			// for example, at time 10 with a random value of 0.5 it stores 9.95, so the next
			// refresh comes after 10.05.
			_lastUpdateTime = (_lastUpdateTime > 0) ? Time.time : (Time.time - (UnityEngine.Random.value*RAYCAST_UPDATE_RATE));
		}

		// Runs every tick, even between refreshes, using the latest plan.
		UpdateDirection (target);

		base.ExecuteInternal();

		// Applied after the base execution: the wall animation faces the touched wall, and the
		// right wall when the left one isn't touched.
		if (_animationName == _wallAnim)
		{
			if (_manager.physicsManager.isTouchingLeftWall)
			{
				_direction = Vector2.left;
			}
			else
			{
				_direction = Vector2.right;
			}
		}

		// The distance limit is skipped while chasing the decoy.
		if (target != _alternativeTarget && Vector2.Distance ((target).transform.position, transform.position) >= _maxDistance)
		{
			Terminate ();
		}
		else
		{
			float distance = Vector2.Distance (_rbProxy.position, _lastPosition);
			// For example, speed 8 and dt 0.02 give a threshold of 0.12 units moved per tick.
			if (distance < _speed*0.75f*Time.deltaTime)
			{
				_timeoutTimer += Time.deltaTime;
			}
			else
			{
				_timeoutTimer = 0;
			}

			if (_timeoutTimer > 0.25f)
			{
				// When stuck, the decoy goes 100 units left or right and 1000 below, is chased for
				// 2 s, and blocks restarts for 1.5 s.
				_alternativeTarget.transform.position = _rbProxy.position + new Vector2(Random.value>0.5f ? 100f : -100f, -1000);
				_alternativeTargetTimer = 2f;
				_activationLockStartTime = Time.timeSinceLevelLoad;
				Terminate();
			}

			_lastPosition = _rbProxy.position;
		}
	}
	
	/// <summary>
	/// Undoes what a run changed: the flying flag, the wall sensor scales and the fourfold gravity.
	/// </summary>
	protected override void TerminateInternal()
	{
		_manager.physicsManager._isFlying = false;
		_manager.physicsManager._wallLeftCollider.transform.localScale = Vector3.one;
		_manager.physicsManager._wallRightCollider.transform.localScale = Vector3.one;
		_rbProxy.gravityScale /= 4f;

		base.TerminateInternal();
	}
	
	/// <summary>
	/// Refuses during the activation lock, then requires the closest target within _maxDistance.
	/// </summary>
	public override bool CanExecute ()
	{
		if (Time.timeSinceLevelLoad - _activationLockStartTime < 1.5f)
		{
			return false;
		}

		GameObject target = _target.GetClosestTarget (transform, float.MaxValue);

		return Vector2.Distance ((target).transform.position, transform.position) < _maxDistance;
	}
}
