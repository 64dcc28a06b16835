using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pushes the enemy away from a damage origin, slowing its horizontal speed over the push duration.
/// </summary>
public class KnockbackBehaviour : BaseBehaviour {

	/* Unity Editor Member */
	public string _knockbackOutAnim;
	public float _fallAdjustSpeed = 2.0f;

	// Adds a random value to the animations depending on how many are written
	public List<string> _availableSuffixes = new List<string>();

	/* Mitigation times are to reduce the value of the speed and time the value can be mitigated up to a certain multiplier of the other value
	 * These values are configured to make a player being hit by a enemy not be mitigated because their value is always lower than the other. 
	 * For example, if a player hits a enemy and the hit has the power of scoring 4 speed during 3 seconds, the next hit needs to be at least 
	 * 3.125% percent stronger to cause knockback or two other with the same increase of value consecutevly at half the time*/
	public float _knockbackMitigationTime = 1.0f;
	public float _knockbackMitigationSpeed = 1.0f;
	
	/* Members */
	private bool _isknockedBack;

	protected Pawn _pawn;

	private float _knockbackSpeed = 0;
	private float _knockbackTime = 0;
	protected float _knockbackTimer = 0;
	protected float _horizontalSpeed = 0;
	
	private string _baseAnimationName;

	private bool _playingKnockbackOutAnim = false;
	private float _knockbackOutAnimTime;

	/* Unity Methods */

	protected override void Awake() {
		base.Awake();
		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
		
		_baseAnimationName = _animationName;
		
		if(_knockbackOutAnim != string.Empty) {
			// Duration is taken from the east-facing clip, e.g. 12 frames at 24 fps gives 0.5
			// seconds.
			tk2dSpriteAnimationClip clip =  _animator.GetClipByName(_knockbackOutAnim + "_E");
			_knockbackOutAnimTime = clip != null ? clip.frames.Length / clip.fps : 0;
		}
	}

	protected override void OnEnable() {
		_pawn.Damaged += PawnDamaged;
		_pawn.Reinitialize += ClearKnockback;
		base.OnEnable();
	}
	
	protected override void OnDisable() {
		_pawn.Damaged -= PawnDamaged;
		_pawn.Reinitialize -= ClearKnockback;
		
		ClearKnockback();
		base.OnDisable();
	}

	/* Methods */
	
	public override bool CanTurn() {
		return false;
	}

	protected override void InitiateInternal() {
		base.InitiateInternal();

        if(_availableSuffixes.Count > 0) {
			// Picks a random variant among the suffixes, e.g. a base name plus "_b".
			_animationName = _baseAnimationName + "_" + _availableSuffixes[UnityEngine.Random.Range(0, _availableSuffixes.Count)];
		}

		_playingKnockbackOutAnim = false;

        _manager.physicsManager.ApplyExternalImpulse(_knockbackSpeed * _direction);
	}

	protected override void TerminateInternal() {
		base.TerminateInternal();

		ClearKnockback();
	}

	protected override void ExecuteInternal() {
		base.ExecuteInternal();

		_knockbackTimer -= Time.deltaTime;

		if(_knockbackTimer > 0) {
			_horizontalSpeed = Mathf.Max(0, _horizontalSpeed - Time.deltaTime * _fallAdjustSpeed); 
			// Horizontal speed decays at _fallAdjustSpeed per second while vertical velocity comes
			// from physics.
			_manager.physicsManager.ApplyInternalImpulse(new Vector2(Mathf.Sign(_direction.x) * _horizontalSpeed, _rbProxy.velocity.y), false);
            
			// The out animation starts when the time left equals the clip's length.
			if (_knockbackTimer <= _knockbackOutAnimTime && !_playingKnockbackOutAnim) {
				_playingKnockbackOutAnim = true;
				_animationName = _knockbackOutAnim;
			}
		}
		else if(_knockbackOutAnimTime == 0) {
			Terminate();
		}
	}

	protected override bool AllowUpwardMomentum() {
		return true;
	}

	private void ClearKnockback() {
		_isknockedBack = false;

		_knockbackTimer = 0;
		_knockbackSpeed = 0;
		_knockbackTime = 0;
	}
	
	public override bool CanExecute() {
		return _isknockedBack;
	}

	protected virtual bool CanBeKnockbacked()
    {
        // Only interrupts lower-priority behaviours, or itself.
        return _priority < _manager._lastBehaviour._priority || _manager._lastBehaviour == this;
    }

	private void PawnDamaged(DamageDefine damageDefine) {
		if(damageDefine.IsDamageType(DamageType.KNOCKBACK) && CanBeKnockbacked()) {
			float knockbackSpeed = damageDefine.typeValues[0] * _knockbackMitigationSpeed;
			float knockbackTime = damageDefine.typeValues[1] * _knockbackMitigationTime;
			// Optional fifth value scales the comparison against the current knockback.
			float damageMultiplier = damageDefine.typeValues.Length > 4 ? damageDefine.typeValues[4] : 1; 

			/* This is to mitigate knockback added againt only if the damage is bigger than the current knockback */
			if(knockbackTime * knockbackSpeed * damageMultiplier >= _knockbackTimer * _knockbackSpeed) {
				_direction = (_rbProxy.position - damageDefine.origin).normalized;

				if(damageDefine.typeValues.Length > 3) {
					// Optional third and fourth values tilt the direction, with horizontal
					// pointing away from the origin.
					_direction += new Vector2(Mathf.Sign(_direction.x) * damageDefine.typeValues[2], damageDefine.typeValues[3]);
				}

				_direction.Normalize();
				
				// A zero direction from a hit at the same position is replaced by a random one.
				if(_direction.sqrMagnitude == 0)
					_direction = UnityEngine.Random.insideUnitCircle;

				_knockbackSpeed = knockbackSpeed;
				_knockbackTime = knockbackTime;
				
				_knockbackTimer = _knockbackTime; 
				
				_horizontalSpeed = _knockbackSpeed * Mathf.Abs(_direction.x);
				
				_manager.physicsManager.ApplyExternalImpulse(_knockbackSpeed * _direction);
				
				_isknockedBack = true;
			}
		}
	}
}
