/*
 * Makes this camera render into _renderTexture, with mipmaps generated automatically.
 */
using UnityEngine;

public class MapCameraSetup : MonoBehaviour 
{
    public RenderTexture _renderTexture;

    void Awake () 
    {
        var camera = GetComponent<Camera>();        

		_renderTexture.autoGenerateMips = true;

        camera.targetTexture = _renderTexture;
    }
}
