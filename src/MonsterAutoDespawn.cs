/*
 * Despawns a monster body once it is well off-screen and is either stuck, far from the player, or
 * the monster-run flag is set, unless a block counter or grace timer holds it. Update feeds
 * per-frame movement into an unmoving timer, then asks ShouldDespawn, which needs CanDespawn plus
 * a viewport check.
 */
using UnityEngine;

public class MonsterAutoDespawn : MonoBehaviour {

	private Rigidbody2D _rigidbody;
	/// <summary>
	/// A counter rather than a flag, so several blockers can each add and remove one; any value
	/// above zero blocks despawn.
	/// </summary>
	private int _preventDespawn;
	
	public const float DISTANCE_TO_DESPAWN = 35.0f;
	private const float UNMOVING_TIME_TO_DESPAWN = 1.0f;
	
	private float _unmovingTimer = 0.0f;
	private Vector2 _lastPosition;
	
	private bool _farDespawn;
	private float _timeBeforeCanDespawn;
	
	void Start () {
		_rigidbody = GetComponentInParent<Rigidbody2D>();
	}
	
	void OnEnable() {
		_unmovingTimer = 0.0f;
	}
	
	public void SetFarDespawn(bool farDespawn) {
		_farDespawn = farDespawn;
	}
	
	public int preventDespawn {
		get {
			return _preventDespawn;
		}
		set {
			_preventDespawn = value;
		}
	}
	
	public float timeBeforeCanDespawn {
		get {
			return _timeBeforeCanDespawn;
		}
		set {
			_timeBeforeCanDespawn = value;
		}
	}
	
	void Update () {
		
		// Counts as unmoving when the body moved less than 1.0 × deltaTime units this frame, i.e.
		// slower than one unit per second; far-despawn mode never builds up the timer.
		if (!_farDespawn && Vector2.Distance(_lastPosition, _rigidbody.position) < UNMOVING_TIME_TO_DESPAWN * Time.deltaTime) {
			_unmovingTimer += Time.deltaTime;
		} else {
			_unmovingTimer = 0f;
		}
		
		if (ShouldDespawn()) {
			// A body carrying NotifyOnDone is deactivated so it can be reused; otherwise its
			// GameObject is destroyed.
			NotifyOnDone notifyOnDone = _rigidbody.GetComponent<NotifyOnDone>();
			if (notifyOnDone) {
				notifyOnDone.CanBeReused(false);
				_rigidbody.gameObject.SetActive(false);
			} else {
				Destroy(_rigidbody.gameObject);
			}
		}
		
		if (_timeBeforeCanDespawn > 0f) {
			_timeBeforeCanDespawn -= Time.deltaTime;
		}
		
		_lastPosition = _rigidbody.position;
	}
	
	private bool ShouldDespawn() {
		
		if (CanDespawn()) {
			
			Vector3 screenPos = GameUtil.ExplorationCamera.ScreenCamera.WorldToViewportPoint(_rigidbody.position);
			// Viewport coordinates run from 0 to 1 across the view, so the body must be more than
			// 30% of a view width or height past an edge.
			if (screenPos.x < -0.3f || screenPos.x > 1.3f || screenPos.y < -0.3f || screenPos.y > 1.3f) {
				return true;
			}
		}
		
		return false;
	}

	private bool CanDespawn() {
		if (_preventDespawn > 0) {
			return false;
		}
		
		if (_timeBeforeCanDespawn > 0f) {
			return false;
		}
		
		// Far mode ignores the unmoving timer and the run flag, and uses 70 units instead of
		// DISTANCE_TO_DESPAWN.
		if (_farDespawn) {
			return Vector2.Distance(GameUtil.PlayerObject.transform.position, _rigidbody.position) > 70.0f;
		}
		
		return (_unmovingTimer > UNMOVING_TIME_TO_DESPAWN || GameUtil.HasTempFlag(GameFlag.TEMP_MAKE_MONSTER_RUN)
			|| Vector2.Distance(GameUtil.PlayerObject.transform.position, _rigidbody.position) > DISTANCE_TO_DESPAWN);
	}
}
