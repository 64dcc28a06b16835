using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Behaviour that becomes usable again only after a cooldown, counted down only while it is not
/// executing.
/// </summary>
public class CooldownBehaviour : BaseBehaviour {

	/* Unity  Editor Members */

	/* Use when this behaviour should start imune of function and "start" cooldown so that it is not ready to be used
	 * straight away but will be used at random intervals from game start, preventing all enemies to use it at game start*/
	[FormerlySerializedAs("_startOnCooldown")] public bool _startUnavailable;
	public float _cooldown;
	public float _extraRandomCooldown;

	/* Members */

	protected float _cooldownTimer;
    /// <summary>
    /// Starts at 1 so cooldownProgress never divides by zero before the first StartCooldown.
    /// </summary>
    private float _usedCooldown = 1;

    public float cooldown
    {
        set { _cooldown = value; }
    }

	/* Unity Methods */

	protected override void OnEnable() {
		// Starting on a random cooldown spreads first uses across enemies enabled at the same
		// time.
		if(_startUnavailable) {
			StartCooldown();
		}
		else {
			_cooldownTimer = 0;
		}

		base.OnEnable();
	}

	protected override void OnDisable() {
		_cooldownTimer = 0;
		base.OnDisable();
	}

	/* Behaviour overrides */

	protected override void InitiateInternal() {
		StartCooldown();
	}

	/* Public Methods */

	public override bool CanExecute() {
		return _cooldownTimer <= 0;
	}

	public void StartCooldown() {
		// Actual duration lies between _cooldown and _cooldown + _extraRandomCooldown, e.g. 2 +
		// 0.5 * 1 = 2.5 seconds.
		_usedCooldown = _cooldown + Random.value * _extraRandomCooldown;
		_cooldownTimer = _usedCooldown;
	}
	
	/* Unity Methods */

	private void Update() {
		// The timer is frozen while the behaviour runs, so the cooldown effectively starts when
		// execution ends.
		if(_cooldownTimer > 0 && !_isExecuting) {
			_cooldownTimer -= Time.deltaTime;

			if(_cooldownTimer <= 0) {
				CooldownComplete();
			}
		}
	}

	/* Methods */

	public void CooldownComplete() {
		_cooldownTimer = 0;
	}

	/* State info */

	public bool isOnCooldown {
		get {
			return _cooldownTimer > 0;
		}
	}

	public float cooldownProgress {
		get {
			// With no configured cooldown the behaviour always reports full progress.
			if(_cooldown == 0) return 1;
            // Progress runs 0 to 1 over the rolled duration, e.g. 1.5 left of 3 gives 0.5.
            return 1 - (_cooldownTimer / _usedCooldown);
		}
	}
}
