/*
 * Locks non-persistent follow objects on the camera controller above the exploration camera while
 * enabled, and unlocks them on disable. The controller is looked up again on each call.
 */
using UnityEngine;

public class RemoveAllNonPlayerCameraBounds : MonoBehaviour
{
    void OnEnable()
    {        
        GameUtil.ExplorationCamera.GetComponentInParent<CameraContoller>().LockAllNonPersistentFollowObjects();
    }

    void OnDisable()
    {
        GameUtil.ExplorationCamera.GetComponentInParent<CameraContoller>().UnlockAllNonPersistentFollowObjects();
    }
}
