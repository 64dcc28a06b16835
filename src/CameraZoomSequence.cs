/*
 * Animates the tk2dCamera zoom from _initialZoom to _finalZoom over _time seconds from each
 * enable, optionally eased by SmoothStep, and ends the sequence once progress reaches 1.
 */
using UnityEngine;

/// <summary>
/// Class that handles the camera zoom
/// </summary>
public class CameraZoomSequence : SequentiableBehaviour
{
	public float _time;
	public float _initialZoom = 1;
    public float _finalZoom = 1;
	public bool _useSmoothStep = true;

	public tk2dCamera _camera;
	
	private Vector2 _initialPosition;
	private float   _startTime;

	void OnEnable()
    {
		_startTime = Time.time;
	}

	void Update()
    {
		// Normalized progress: with _time 2 and 1 second elapsed this is 0.5; it grows past 1, but
		// Lerp clamps the zoom at _finalZoom.
		float unlerpedRelativeTime = (Time.time - _startTime) / _time;

		if (_useSmoothStep)
        {
			unlerpedRelativeTime = Mathf.SmoothStep(0, 1, unlerpedRelativeTime);
		}

		_camera.ZoomFactor = Mathf.Lerp(_initialZoom, _finalZoom, unlerpedRelativeTime);

		if (unlerpedRelativeTime >= 1)
        {
			EndSequence();
		}
	}
}
