/*
 * Sets the camera controller's default speed modifier while enabled and resets it to 1 on disable.
 * The controller reads it only the next time it recalculates its speed target.
 */
using UnityEngine;

// Changes Default Camera Speed Modifier
public class ChangeCameraDefaultSpeed : MonoBehaviour
{
    CameraContoller _cameraController;
    public float newDefaultSpeedModifier = 0.5f;// starting value

    protected virtual void OnEnable()
    {
        if (_cameraController == null)
        {
            _cameraController = GameUtil.ExplorationCamera.transform.GetComponentInParent<CameraContoller>();
        }

        _cameraController.defaultSpeedModifier = newDefaultSpeedModifier;
    }

    protected virtual void OnDisable()
    {
        _cameraController.defaultSpeedModifier = 1.0f;
    }
}
