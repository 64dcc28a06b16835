/*
 * Binds the anchor to the exploration camera's screen camera in Awake, instead of a parent camera.
 */
using UnityEngine;

public class GameCameraAnchor : tk2dCameraAnchor
{
    private void Awake()
    {
        _isChildOfCamera = false;
        AnchorCamera = GameUtil.ExplorationCamera.ScreenCamera;
    }
}
