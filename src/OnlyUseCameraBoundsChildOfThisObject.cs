/*
 * While enabled, limits the camera controller above the exploration camera to this object's
 * children, locks non-persistent follow objects and stops forcing the player into view. Disabling
 * unlocks those objects, points the controller back at the player object and forces the player
 * into view again.
 */
using UnityEngine;

public class OnlyUseCameraBoundsChildOfThisObject : MonoBehaviour
{
	private CameraContoller _cameraController;

    private void OnEnable()
    {
		// The controller is cached on the first enable. OnDisable relies on that cached reference
		// and does no lookup of its own.
		if (_cameraController == null) {
			_cameraController = GameUtil.ExplorationCamera.transform.GetComponentInParent<CameraContoller>();
		}
        
        _cameraController.onlyConsiderChildOf = transform;
        _cameraController.LockAllNonPersistentFollowObjects();
        _cameraController.forcePlayerInCamera = false;
    }

    private void OnDisable()
    {
        _cameraController.UnlockAllNonPersistentFollowObjects();
        _cameraController.onlyConsiderChildOf = GameUtil.PlayerObject.transform;

        _cameraController.forcePlayerInCamera = true;
    }

}
