/*
 * While this component is enabled, the player's dynamic camera bounds object is hidden. Unless
 * _forcePlayerInCamera is set, the camera controller also stops forcing the player into view.
 * Disabling the component restores both.
 */
using UnityEngine;

public class DisablePlayerDynamicCameraBounds : MonoBehaviour
{
    public bool _forcePlayerInCamera;
    private CameraContoller _cameraController;
    
    private void OnEnable()
    {
        if (GameUtil.PlayerDynamicCameraBounds != null)
        {
            GameUtil.PlayerDynamicCameraBounds.SetActive(false);
            
            // The controller is looked up once, and only on an enable where the bounds object
            // exists. If it was never found, OnDisable leaves the flag alone.
            if (_cameraController == null)
                _cameraController = GameUtil.ExplorationCamera.transform.GetComponentInParent<CameraContoller>();
            
            if (!_forcePlayerInCamera)
                _cameraController.forcePlayerInCamera = false;
        }
    }
    
    private void OnDisable()
    {
    	var go = GameUtil.PlayerDynamicCameraBounds;
    	
    	if (go != null)
			go.SetActive(true);
		
		if (_cameraController != null && !_forcePlayerInCamera)
			_cameraController.forcePlayerInCamera = true;
	}
}
