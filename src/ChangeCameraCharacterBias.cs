/*
 * Pushes its bias and edge values onto the camera controller while enabled and removes the same
 * values on disable. The controller uses the largest pushed value of each.
 */
using UnityEngine;

public class ChangeCameraCharacterBias : MonoBehaviour
{
    public float _characterBias;
    public float _characterEdge;

    CameraContoller _cameraController;

    void Awake()
    {
        _cameraController = GameUtil.ExplorationCamera.transform.GetComponentInParent<CameraContoller>();
    }

    void OnEnable()
    {
        _cameraController.AddCharacterBiasChange(_characterBias);
        _cameraController.AddCharacterEdgeChange(_characterEdge);
    }

    void OnDisable()
    {
        _cameraController.RemoveCharacterBiasChange(_characterBias);
        _cameraController.RemoveCharacterEdgeChange(_characterEdge);
    }
}
