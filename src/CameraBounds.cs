using UnityEngine;

// This script is added to GameObjects that add to the cameras bounds. The CameraContoller reads from this object when calculating 
// the min bounds the camera should contain
public class CameraBounds : MonoBehaviour
{
    /// <summary>
    /// Local-space bounds; the controller moves the center through this transform and scales x and
    /// y extents by its lossy scale.
    /// </summary>
    public Bounds _cameraBounds;
    public float _boundDecayTime;
    public int _speedPriority = 0;
    public bool _advancedOptions;

    [HideInInspector]
    public float _inSpeedAdjustTime;
    [HideInInspector]
    public float _outSpeedAdjustTime;

    public float _cameraSpeedModifier = 1.0f;
    /// <summary>
    /// Values of -1 here mean "not set" to the controller.
    /// </summary>
    [HideInInspector]
    public float _inStartingSpeedModifier = -1.0f;
    [HideInInspector]
    public float _outCameraSpeedModifier = -1.0f;

    CameraContoller _cameraController;

    /// <summary>
    /// Registers with the controller on every enable and unregisters on disable, so toggling the
    /// object adds and removes its bounds.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (_cameraController == null)
        {
            _cameraController = GameUtil.ExplorationCamera.transform.GetComponentInParent<CameraContoller>();
        }

        _cameraController.AddFollowObject(this);
    }

    protected virtual void OnDisable()
    {
        _cameraController.RemoveFollowObject(this);
    }
}
