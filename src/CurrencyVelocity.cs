using UnityEngine.Events;
using System;
using UnityEngine;

/// <summary>
/// Moves a dropped coin in three states: falling in the air, resting on the ground with fake
/// friction, and flying to the player under a magnet.
/// </summary>
public class CurrencyVelocity : MonoBehaviour {
	public Rigidbody2D _rigidbody;
	public UnityEvent _reachedMagnetTarget;
	public Collider2D[] _levelBoundColliders;
	public bool _lockHorizontalMovementWhenGrounded;

	private bool _isGrounded;
	private bool _canLand;

	private Transform _magnetPoint;
	private bool _hasReachedMagnetPoint;
	private float _magnetSpeed;
	private float _magnetAcceleration;
	
	private const float CONST_UPDATE_TIME_DYNAMIC = 0.1f;
	private const float CONST_UPDATE_TIME_DISCRETE = 0.4f;
	private float _lastUpdateTime;
	
	private Collider2D[] _colliderResults = new Collider2D[10]; // Physics constants, used for performance
	private ContactPoint2D[] _contactPoints = new ContactPoint2D[10]; // Physics constants, used for performance
	
	private float _spawnPointY;
	
	private CollisionDetectionMode2D _collisionMode;
	private RigidbodyType2D _bodyType;
	private RigidbodyConstraints2D _constraints;
	private float _drag;
	private float _angularDrag;
	private GameObject _parentRoom;

	void Awake(){
		
		// The rigidbody settings are saved once here so RestoreCurrency can put them back when a
		// pooled coin is reused.
		_collisionMode = _rigidbody.collisionDetectionMode;
		_bodyType = _rigidbody.bodyType;
		_drag = _rigidbody.drag;
		_angularDrag = _rigidbody.angularDrag;
		_constraints = _rigidbody.constraints;
		_rigidbody.centerOfMass = Vector2.zero;
	}
	
	void OnEnable(){
		// Check overlapping with bounds and apply perma collider. This is due to existing behaviour change in Unity. 
		// In old version, OnCollisionStay is still called when the intial state is overlapping
		// In latest version, OnCollisionStay won't be called anymore.
		int collisionCount = Physics2D.OverlapPointNonAlloc(_rigidbody.position, _colliderResults, GameUtil.GetLayerMaskFromLayer(14));
		for(int i = 0; i < collisionCount; i++) {
			foreach(var collider in _levelBoundColliders) {
				Physics2D.IgnoreCollision(_colliderResults[i], collider, true);
			}
		}
		
		InvokeRepeating("UpdatePhysicsState", CONST_UPDATE_TIME_DYNAMIC*UnityEngine.Random.value, CONST_UPDATE_TIME_DYNAMIC); // spread load to another frame
		_lastUpdateTime = Time.time;
		_spawnPointY = _rigidbody.position.y;
	}
	
	void OnDisable() {
		CancelInvoke();
		RestoreCurrency();
	}
	
	public void RestoreCurrency() {
		_isGrounded = false;
		_canLand = false;
		_magnetPoint = null;
		_hasReachedMagnetPoint = false;
		_rigidbody.collisionDetectionMode = _collisionMode;
		_rigidbody.bodyType = _bodyType;
		_rigidbody.drag = _drag;
		_rigidbody.angularDrag = _angularDrag;
		_rigidbody.constraints = _constraints;
		_parentRoom = null;

		// Remove collider so its not ignore in the next usage
		for (int i = 0; i < _colliderResults.Length; i++) {
			_colliderResults[i] = null;
		}

		foreach(Collider2D collider in GetComponentsInChildren<Collider2D>(true)) { 
			collider.enabled = true; // enable the pick up collider and any other colliders in inactive childrens
		}
	}

	private void UpdatePhysicsState() {
		if(_magnetPoint == null) {
			
			bool isInAir = false;
			// The variable named isInAir is really true while touching layer 14. Landing is not
			// allowed until the coin has once stopped touching it, so it can leave the crate or
			// enemy it came from.
			if(!_canLand || _isGrounded) {
				isInAir = _rigidbody.IsTouchingLayers(GameUtil.GetLayerMaskFromLayer(14)); 
			}
			
			if(!_canLand && !isInAir) { // allow for leaving the crate/enemy touch range
				_canLand = true;
			}
			
			// A grounded coin is polled every 0.4 s instead of every 0.1 s, and the random start
			// spreads the polls across frames.
			if (_isGrounded && _canLand){ // It grounded, perform fake friction by applying physics drag & discrete update time
				if(!isInAir) { // turn the grounded to false if not actually touching any floor colliders
					_isGrounded = false;
				}
				_rigidbody.drag = 6;
				_rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
				if(_lockHorizontalMovementWhenGrounded) {
					_rigidbody.constraints |= RigidbodyConstraints2D.FreezePositionX;
				}
				
				CancelInvoke();
				InvokeRepeating("UpdatePhysicsState", CONST_UPDATE_TIME_DISCRETE*UnityEngine.Random.value, CONST_UPDATE_TIME_DISCRETE); // spread load to another frame
			} else { // it is not grounded, turn off fake friction & set physics for CD gun
				_rigidbody.drag = 0;
				_rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
				_rigidbody.constraints = _constraints;
				
				CancelInvoke();
				InvokeRepeating("UpdatePhysicsState", CONST_UPDATE_TIME_DYNAMIC*UnityEngine.Random.value, CONST_UPDATE_TIME_DYNAMIC); // spread load to another frame
				float timeElapsed = Time.time-_lastUpdateTime;
				// The velocity is cut by 34 times gravityScale for each second since the last
				// poll.
				_rigidbody.velocity = new Vector2(_rigidbody.velocity.x, _rigidbody.velocity.y-timeElapsed*34*_rigidbody.gravityScale); // simulate gravity by manually setting the velocity
			}
			
			// Destroy the currency is too far off from spawn position, likely to be caused by stacking elevators
			if(_spawnPointY - _rigidbody.position.y > 1000) {
				Destroy(_rigidbody.gameObject);
			}
		}
		_lastUpdateTime = Time.time;
	}
	
	private void FixedUpdate(){ // Magnet handling of currency
		if(_magnetPoint != null) {
			if(_hasReachedMagnetPoint == false) {
				Vector2 basedMagnetVelocity = (((Vector2)_magnetPoint.transform.position - _rigidbody.position).normalized) * _magnetSpeed;
				Vector2 maxMagnetDelta = basedMagnetVelocity - _rigidbody.velocity;
				// The change in velocity is capped at acceleration times deltaTime, so the coin
				// bends toward the player and does not snap.
				_rigidbody.velocity += maxMagnetDelta.normalized * Mathf.Min(maxMagnetDelta.sqrMagnitude, _magnetAcceleration * Time.deltaTime);

				// The arrival radius is 1 plus one step of travel, so a fast coin cannot skip past
				// the player between steps.
				if(Vector2.SqrMagnitude((Vector2)_magnetPoint.transform.position - _rigidbody.position) <= 
					1 + _rigidbody.velocity.sqrMagnitude * Time.deltaTime * Time.deltaTime) {
					_reachedMagnetTarget.Invoke();
					_hasReachedMagnetPoint = true;
					_rigidbody.velocity = Vector2.zero;
					_rigidbody.position = (Vector2)_magnetPoint.transform.position;
				}
			} else {
				_rigidbody.position = (Vector2)_magnetPoint.transform.position;
			}
		} else if(_parentRoom != null && _rigidbody.simulated != _parentRoom.gameObject.activeInHierarchy) {
			_rigidbody.simulated = _parentRoom.gameObject.activeInHierarchy;
			CancelInvoke();
			if(_rigidbody.simulated) {
				if(_rigidbody.collisionDetectionMode == CollisionDetectionMode2D.Discrete) {
					InvokeRepeating("UpdatePhysicsState", CONST_UPDATE_TIME_DISCRETE*UnityEngine.Random.value, CONST_UPDATE_TIME_DISCRETE); // spread load to another frame
				} else {
					InvokeRepeating("UpdatePhysicsState", CONST_UPDATE_TIME_DYNAMIC*UnityEngine.Random.value, CONST_UPDATE_TIME_DYNAMIC); // spread load to another frame
				}
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll){
		if(_magnetPoint == null && !_isGrounded) {
			foreach(ContactPoint2D point2D in coll.contacts) {
				// The 0.4 constant is reused here as a slope limit: the contact normal must point
				// upward by more than 0.4 for the coin to count as landed.
				if(Vector2.Dot(point2D.normal, Vector2.up) > CONST_UPDATE_TIME_DISCRETE) {
					_isGrounded = true;
					var roomDefinition = point2D.collider.GetComponentInParent<RoomDefinition>();
					if(roomDefinition != null) {
						_parentRoom = roomDefinition.gameObject; // Cache the room definition to spare on performance.
					}
					UpdatePhysicsState();
					break;
				}
			}
		}
	}
	
	void OnCollisionExit2D(Collision2D coll){
		UpdatePhysicsState(); // Test for landing state
	}
	
	public void StartMagnet(float magnetSpeed, float magnetAcceleration) {
		// Runs once per use; later calls keep the first speed and acceleration.
		if(_magnetPoint == null) {
			_magnetPoint = GameUtil.PlayerObject.transform;
			_magnetSpeed = magnetSpeed;
			_magnetAcceleration = magnetAcceleration;
			_rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
			_rigidbody.bodyType = RigidbodyType2D.Kinematic;
			_rigidbody.drag = 0;
			_rigidbody.angularDrag = 20;
			// Colliders are turned off so the coin passes through the level. RestoreCurrency turns
			// them back on.
			foreach(Collider2D collider in GetComponentsInChildren<Collider2D>()) {
				collider.enabled = false;
			}
		}

	}
}
