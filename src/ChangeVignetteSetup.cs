/*
 * Pushes its vignette setup onto the exploration camera's CameraVignetteManager while enabled and
 * removes it on disable. The manager is looked up lazily in either callback, and nothing happens
 * if the camera has none.
 */
using UnityEngine;

public class ChangeVignetteSetup : MonoBehaviour 
{
	public CameraVignetteManager.VignetteSetup _vignetteSetup;

	CameraVignetteManager _vignetteManager;

	void OnEnable ()
	{
		if ( _vignetteManager == null )
		{
			_vignetteManager = GameUtil.ExplorationCamera.GetComponent<CameraVignetteManager> ();
		}

		if ( _vignetteManager != null )
		{
			_vignetteManager.AddVignetteSetup ( _vignetteSetup );
		}
	}

	void OnDisable ()
	{
		if ( _vignetteManager == null )
		{
			_vignetteManager = GameUtil.ExplorationCamera.GetComponent<CameraVignetteManager> ();
		}

		if ( _vignetteManager != null )
		{
			_vignetteManager.RemoveVignetteSetup ( _vignetteSetup );
		}

	}
}
