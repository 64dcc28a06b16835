/*
 * Plays a named sound through an AudioManager on Start and on every later enable. When _isLoop is
 * set, it stops that loop on disable. In the editor, Reset looks for the manager under the nearest
 * Rigidbody2D ancestor and then among the parents.
 */
using UnityEngine;

public class PlaySoundOnEnable : MonoBehaviour
{
	public string _soundName;
	public AudioManager _audioManager;
	public bool _isLoop;
	/// <summary>
	/// This flag exists because OnEnable runs before Start on first activation; it keeps that first
	/// play from happening twice.
	/// </summary>
	bool _isStarted;

	private void Reset()
	{
		Rigidbody2D parent = this.GetComponentInParent<Rigidbody2D>();
		if(parent != null)
		{
			_audioManager = parent.GetComponentInChildren<AudioManager>();
		}

		if(_audioManager == null)
		{
			_audioManager = this.GetComponentInParent<AudioManager>();
		}
	}

	private void Start()
	{
		_isStarted = true;
		if (_audioManager)
		{
			_audioManager.PlaySound(_soundName);
		}
		else
		{
			PrintGameObjectPath();
		}
	}

	private void OnEnable()
	{
		if (_isStarted)
		{
			if (_audioManager)
			{
				_audioManager.PlaySound(_soundName);
			}
			else
			{
				PrintGameObjectPath();
			}
		}
	}

	private void OnDisable()
	{
		if (_isLoop && _isStarted)
		{
			if (_audioManager)
			{
				_audioManager.StopLoop(ref _soundName);
			}
			else
			{
				PrintGameObjectPath();
			}
		}
	}

	void PrintGameObjectPath()
	{
	}
}
