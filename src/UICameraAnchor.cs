/*
 * Anchors to the global UI camera rather than a parent camera, assigned both in editor validation
 * and in Awake.
 */
using UnityEngine;

public class UICameraAnchor : tk2dCameraAnchor
{
    private void OnValidate()
    {
        AnchorCamera = GameUtil.UICamera;
    }

    private void Awake()
    {
        _isChildOfCamera = false;
        AnchorCamera = GameUtil.UICamera;
    }
}
