/*
 * Turns the camera's motion blur on at full amount when enabled and starts its fade-out when
 * disabled.
 */
using UnityEngine;

public class EnableMotionBlur : MonoBehaviour
{
	CameraBlurManager _blurManager;

	// Use this for initialization
	void Awake ()
	{
		_blurManager = GameUtil.ExplorationCamera.GetComponent<CameraBlurManager> ();
	}

	void OnEnable ()
	{
		_blurManager.EnableBlur ();
	}

	void OnDisable ()
	{
		_blurManager.DisableBlur ();
	}
}
