/*
 * On each enable, shows the first object and hides the second when PlatformManager reports an
 * active user, and does the reverse otherwise.
 */
using UnityEngine;

public class ToggleWhenUserActive : MonoBehaviour
{
    public GameObject _enableIfActive;
    public GameObject _enableIfInactive;

    void OnEnable()
    {
        _enableIfActive.SetActive(PlatformManager.Instance.HasActiveUser());
        _enableIfInactive.SetActive(!PlatformManager.Instance.HasActiveUser());
    }
}
