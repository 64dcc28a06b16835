/*
 * Switches the shared player input off on enable and back on on disable.
 */
using UnityEngine;

public class DisablePlayerInput : MonoBehaviour
{
    private void OnEnable()
    {
        GameUtil.Input.enabled = false;
    }
    
    private void OnDisable()
    {
        GameUtil.Input.enabled = true;
    }
}
