/*
 * Plays a named sound each time the land behaviour resets, but only if the character is grounded
 * and its last behaviour is not listed in _preventSound. The subscription lasts only while this
 * component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandingSound : MonoBehaviour
{
	public string _soundName;

	public DoOnceLandBehaviour _landBehaviour;

	public AudioManager _audioManager;


	public List<BaseBehaviour> _preventSound = new List<BaseBehaviour>();

	private bool _canPlaySound;


	void OnEnable()
	{
		_landBehaviour.ResetBehaviour += TryPlaySound;
	}

	void OnDisable()
	{
		_landBehaviour.ResetBehaviour -= TryPlaySound;
	}
	
	private void TryPlaySound()
	{
		if(_landBehaviour._manager.physicsManager.isGrounded && !_preventSound.Contains(_landBehaviour._manager._lastBehaviour) )
			_audioManager.PlaySound(_soundName);
	}
}
