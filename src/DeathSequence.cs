/*
 * Plays a death transition, then restarts the current level through LevelLoader and saves after
 * _loadDelay seconds. While it runs, a dedicated camera is shown and the camera controller's
 * non-persistent follow targets are locked. When the loader reports the level finished loading,
 * the sequence hides itself and the camera, unlocks the targets and raises DeathSequenceEnded.
 */
using System;
using UnityEngine;

public class DeathSequence : MonoBehaviour
{
	public Camera _deathCamera;
	public float _loadDelay;
	public ActionDelegate<System.Action> DeathSequenceEnded = new ActionDelegate<System.Action>();
	private Vector3 _initialListenerPosition;
	private Vector3 _finalListenerPosition;

	private void OnEnable()
	{
		Invoke("LoadLevel", _loadDelay);

		// Subscribe to the change level event
		LevelLoader.GetInstance().LevelFinishedLoading += LevelFinishedLoading;

		// Activate Death Camera
		_deathCamera.gameObject.SetActive(true);
		_deathCamera.transform.GetComponentInParent<CameraContoller>().LockAllNonPersistentFollowObjects();
	}

	private void LoadLevel()
	{
		LevelLoader.GetInstance().RestartLevel(true);
		SaveManager.GetInstance().SaveAllGameFiles(false);
	}

	// Here we need to cleanup all our subscription to events
	protected void OnDisable()
	{
		LevelLoader.GetInstance().LevelFinishedLoading -= LevelFinishedLoading;
	}

	private void LevelFinishedLoading(string levelName)
	{
		// Disable Sequence
		gameObject.SetActive(false);
		// Deactivating this object first runs OnDisable, which unsubscribes this handler before
		// the rest of the cleanup.
		_deathCamera.gameObject.SetActive(false);
		_deathCamera.transform.GetComponentInParent<CameraContoller>().UnlockAllNonPersistentFollowObjects();
		ActionDelegateOverride.Invoke(DeathSequenceEnded);
	}
}
