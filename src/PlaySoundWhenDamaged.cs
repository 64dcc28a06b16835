/*
 * Plays a named sound through an AudioManager when the linked Pawn, through its ValueChanged
 * event, reports a health loss. It plays at most once per _cooldown seconds and can stay silent
 * while the pawn is dead.
 */
using UnityEngine;

public class PlaySoundWhenDamaged : MonoBehaviour
{
	public AudioManager _audioManager;
	public Pawn _pawn;
	public string sound;
	public float _cooldown = 1f;

	public bool _stopSoundWhenDead;

	private bool _isPawnDead;
	private float _lastSoundTime;

	private void Reset()
	{
		Rigidbody2D componentInParent = GetComponentInParent<Rigidbody2D>();
		_pawn = componentInParent.transform.GetComponentInChildren<Pawn>();
		_audioManager = componentInParent.transform.GetComponentInChildren<AudioManager>();
	}

	private void OnEnable()
	{
		if (_pawn != null)
		{
			_pawn.ValueChanged += PlaySound;
		}
	}

	private void OnDisable()
	{
		if (_pawn != null)
		{
			_pawn.ValueChanged -= PlaySound;
		}
	}

	private void PlaySound(float healthChange, float newHealth)
	{
		if (newHealth > 0f)
		{
			_isPawnDead = false;
		}
		if (_isPawnDead && _stopSoundWhenDead)
		{
			return;
		}
		// Needs a loss that leaves health below maxHealth. With a cooldown of 1, hits at 3.0 s and
		// 3.5 s play only the first.
		if (newHealth != _pawn.maxHealth && healthChange < 0f)
		{
			float num = Time.time - _lastSoundTime;
			if (num >= _cooldown)
			{
				_audioManager.PlaySound(sound);
				_lastSoundTime = Time.time;
			}
		}
		// Set after the sound check, so the killing hit still plays. With _stopSoundWhenDead set,
		// later hits stay silent until health is back above zero.
		if (newHealth <= 0f)
		{
			_isPawnDead = true;
		}
	}
}
