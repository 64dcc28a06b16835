/*
 * Registers itself as the global manager in Awake and caches the main camera. Every Update, it
 * sets the camera's local x and y to zero. It then adds up the displacement of each registered
 * ScreenShake, each divided by the zoom factor times _zoomDampeningValue, and applies the total.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenshakeManager : MonoBehaviour
{
    private List<ScreenShake> _activeScreenshakes = new List<ScreenShake>();
    private Transform _cameraTransform;

    public float _zoomDampeningValue = 2.0f;

    public void Awake()
    {
        GameUtil.ScreenshakeManager = this;
        _cameraTransform = Camera.main.transform;
    }

    public void AddScreenshake(ScreenShake screenshake)
    {
        _activeScreenshakes.Add(screenshake);
    }

    public void RemoveScreenshake(ScreenShake screenshake)
    {
        _activeScreenshakes.Remove(screenshake);
    }

    protected virtual void Update()
    {
        // Resetting first stops each frame's offset from piling onto the last one, and z is kept.
        _cameraTransform.localPosition = new Vector3(0, 0, _cameraTransform.localPosition.z);

        Vector3 finalDisplacement = Vector3.zero;

        foreach (ScreenShake screenshake in _activeScreenshakes)
        {
            // For example, a displacement of 0.2 at zoom 2 with dampening 2 adds 0.05.
            finalDisplacement +=
                // convert to Vector3 
                (Vector3)screenshake.screenshakeDisplacement
                // remove zoom factor
                / (GameUtil.ExplorationCamera.ZoomFactor * _zoomDampeningValue);
        }

        // Few overrides use localPosition so only move if we have to.
        if (finalDisplacement != Vector3.zero)
        {
            _cameraTransform.localPosition += finalDisplacement;
        }
    }
}
