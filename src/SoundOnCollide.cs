/*
 * Plays a named sound on the first trigger entry relayed by the base class after each enable. The
 * AudioManager is found under the nearest Rigidbody2D ancestor.
 */
using UnityEngine;

public class SoundOnCollide : BaseOnCollide
{
	public string _soundName;
	AudioManager _audioManager;
	bool _canPlay;

	protected virtual void OnEnable()
	{
		_canPlay = true;
	}

	protected virtual void Start()
	{
		var parent = this.GetComponentInParent<Rigidbody2D>();
		var root = parent.transform;
		_audioManager = root.GetComponentInChildren<AudioManager>();
	}
	
	protected override void InternalRelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
	{
		if(_canPlay)
		{
			_audioManager.PlaySound(_soundName);
			// Cleared here and set again only in OnEnable, so the sound plays once per enable.
			_canPlay = false;
		}
	}
}
