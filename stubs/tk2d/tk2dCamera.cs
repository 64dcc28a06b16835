// Stand-in for the tk2d 2D sprite package (pixel-perfect camera and anchors); not the package's code.
using System;
using UnityEngine;

/// <summary>Projection settings of a <see cref="tk2dCamera"/>.</summary>
[Serializable]
public class tk2dCameraSettings
{
	/// <summary>Screen pixels per world unit at zoom 1, for the orthographic projection.</summary>
	public float orthographicPixelsPerMeter = 100f;
}

/// <summary>
/// An orthographic camera laid out for a native resolution: at zoom 1 it shows
/// nativeResolutionWidth x nativeResolutionHeight pixels of orthographicPixelsPerMeter pixels per
/// world unit; zooming in by a factor shows that much less. It works through the Camera component
/// on its object, whose orthographic size it keeps in step.
/// </summary>
public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 1920;
	public int nativeResolutionHeight = 1080;

	[SerializeField]
	private tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

	[SerializeField]
	private float zoomFactor = 1f;

	private Camera _screenCamera;

	public tk2dCameraSettings CameraSettings
	{
		get { return cameraSettings; }
	}

	public float ZoomFactor
	{
		get { return zoomFactor; }
		set
		{
			zoomFactor = value;
			UpdateCameraMatrix();
		}
	}

	/// <summary>The engine camera this camera drives.</summary>
	public Camera ScreenCamera
	{
		get
		{
			if (_screenCamera == null)
			{
				_screenCamera = GetComponent<Camera>();
				if (_screenCamera == null)
				{
					_screenCamera = gameObject.AddComponent<Camera>();
				}
			}
			return _screenCamera;
		}
	}

	public Vector2 NativeResolution
	{
		get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); }
	}

	/// <summary>The resolution actually drawn to (the screen's).</summary>
	public Vector2 TargetResolution
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	/// <summary>The world area seen, relative to the camera's position (centred on it).</summary>
	public Rect ScreenExtents
	{
		get
		{
			float unitsPerPixel = 1f / (PixelsPerMeter * Zoom);
			float w = nativeResolutionWidth * unitsPerPixel;
			float h = nativeResolutionHeight * unitsPerPixel;
			return new Rect(-w * 0.5f, -h * 0.5f, w, h);
		}
	}

	/// <summary>Sets the engine camera's orthographic projection from the native height, pixels per unit and zoom.</summary>
	public void UpdateCameraMatrix()
	{
		Camera cam = ScreenCamera;
		cam.orthographic = true;
		cam.orthographicSize = nativeResolutionHeight * 0.5f / (PixelsPerMeter * Zoom);
	}

	private float PixelsPerMeter
	{
		get { return cameraSettings != null && cameraSettings.orthographicPixelsPerMeter > 0f ? cameraSettings.orthographicPixelsPerMeter : 100f; }
	}

	private float Zoom
	{
		get { return zoomFactor > 0f ? zoomFactor : 1f; }
	}

	private void Awake()
	{
		UpdateCameraMatrix();
	}

	private void LateUpdate()
	{
		UpdateCameraMatrix();
	}
}

/// <summary>Keeps an object anchored to a camera.</summary>
public class tk2dCameraAnchor : MonoBehaviour
{
	/// <summary>True when the anchor's camera is the one above it in the hierarchy.</summary>
	[SerializeField]
	protected bool _isChildOfCamera = true;

	public Camera AnchorCamera
	{
		set { }
	}
}
