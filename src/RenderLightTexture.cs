/*
 * Before each render, makes sure the camera draws into an ARGB32 render texture at half the screen
 * size with no depth buffer, and publishes it to shaders as _LightTex. A texture of the wrong size
 * is released and destroyed, then replaced.
 */
using UnityEngine;

public class RenderLightTexture : MonoBehaviour
{
    private RenderTexture _lightTexture;

    private void OnPreRender()
    {
        int width = Screen.width / 2;
        int height = Screen.height / 2;

        // Integer division rounds down. For example, 1920x1080 gives 960x540 and 1921 wide gives
        // 960.
        if (_lightTexture == null || _lightTexture.width != width || _lightTexture.height != height)
        {
            if (_lightTexture != null)
            {
                _lightTexture.Release();
                Destroy(_lightTexture);
            }

            _lightTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
            GetComponent<Camera>().targetTexture = _lightTexture;
            Shader.SetGlobalTexture("_LightTex", _lightTexture);
        }
    }
}
