/*
 * Plays a looping sound while a condition holds. Each frame Update compares ShouldPlay with the
 * previous result and calls play or stop only when it changes. The subclass narrows the condition
 * to sliding.
 */
using UnityEngine;

public class PlaySoundWhenMoving : MonoBehaviour
{
	public string _soundName;
	public float _movementTreshold;
	public Rigidbody2D _rigidbody;
	public AudioManager _audioManager;
	bool _isPlaying;

	protected virtual void Reset()
	{
		_rigidbody = this.GetComponentInParent<Rigidbody2D>();
		_audioManager = _rigidbody.GetComponentInChildren<AudioManager>();
	}

	/// <summary>
	/// Resetting the flag means the sound starts again on re-enable if the body is still moving.
	/// </summary>
	private void OnDisable()
	{
		if(_isPlaying)
		{
			_audioManager.StopLoop(ref _soundName);
		}

		_isPlaying = false;
	}

	protected virtual void Update()
	{
		bool shouldPlay = ShouldPlay();
		if (!_isPlaying && shouldPlay)
		{
			_audioManager.PlaySound(_soundName);
		}
		else if (_isPlaying && !shouldPlay)
		{
			_audioManager.StopLoop(ref _soundName);
		}

		_isPlaying = shouldPlay;
	}

	protected virtual bool ShouldPlay()
	{
		// Squared values avoid a square root. For example, a threshold of 2 plays when the speed
		// is above 2, that is a squared speed above 4.
		return _rigidbody.velocity.sqrMagnitude > (_movementTreshold*_movementTreshold);
	}
}

public class PlaySoundWhenSliding : PlaySoundWhenMoving
{
	public PhysicsManager _physicsManager;
	public float _slidingTreshold = 0.2f;

	protected override void Reset()
	{
		base.Reset();

		_physicsManager = _rigidbody.GetComponentInChildren<PhysicsManager>();
	}

	protected override bool ShouldPlay()
	{
		// The velocity component along the target direction must be below _slidingTreshold. For
		// example, a target to the right and a velocity of (0,-3) give a dot product of 0, which
		// is below 0.2, so the sound plays if the speed also passes the movement threshold.
		return _physicsManager.isSliding ?
			(Vector2.Dot(_rigidbody.velocity, _physicsManager.targetVelocity.normalized) < _slidingTreshold) && base.ShouldPlay() :
			false;
	}
}
