/*
 * Copies _fromCamera's zoom factor onto _toCamera every frame, and also as soon as this component
 * is enabled.
 */
using UnityEngine;

public class SyncCameraZoom : MonoBehaviour
{
    public tk2dCamera _toCamera;
    public tk2dCamera _fromCamera;

    void OnEnable()
    {
        Update();
    }

    void Update()
    {
        _toCamera.ZoomFactor = _fromCamera.ZoomFactor;
    }
}
