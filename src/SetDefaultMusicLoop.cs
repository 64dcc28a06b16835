/*
 * Makes a track the default loop of a layer while enabled. On disable it clears the default only
 * if it is still this component's track, so a default set later by another object is kept.
 */
using UnityEngine;

public class SetDefaultMusicLoop : MonoBehaviour
{
	public ManagedMusic _defaultMusic;
	public int _musicLayer;
	bool _isQuitting;

	/// <summary>
	/// OnApplicationQuit runs before objects are disabled at quit, so the clear is skipped during
	/// shutdown.
	/// </summary>
	void OnApplicationQuit()
	{
		_isQuitting = true;
	}

	void OnEnable()
	{
		GameUtil.MusicManager.SetDefaultLoop(_defaultMusic, _musicLayer);
	}

	private void OnDisable()
	{
		if(!_isQuitting && GameUtil.MusicManager.GetDefaultLoop(_musicLayer) == _defaultMusic)
		{
			GameUtil.MusicManager.SetDefaultLoop(null, _musicLayer);
		}
	}
}
