/*
 * After enable, the first frame with any button pressed schedules a clean load of _levelToLoad
 * after _loadDelay seconds. _playerMoved stops later presses from scheduling more loads until the
 * object is enabled again.
 */
using UnityEngine;
using Rewired.Integration.UnityUI;

public class LoadOnPlayerInput : MonoBehaviour
{
	public string _levelToLoad;
	public float _loadDelay;

	private bool _playerMoved;

	private void OnEnable()
	{
		_playerMoved = false;
	}

	private void LateUpdate()
	{
		if (!_playerMoved && GameUtil.AnyButtonPressed(true))
		{
			Invoke("StartLevelLoad", _loadDelay);
			_playerMoved = true;
		}
	}

	private void StartLevelLoad()
	{
		LevelLoader.GetInstance().CleanLoadLevel(_levelToLoad);
	}
}
