/*
 * Post-processing pass that leaves the frame unchanged while intensity is zero. Otherwise it first
 * renders the frame through the pre-process material into a temporary texture. It then hands that
 * texture to the main material as a distortion map and renders the frame through the main
 * material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CorruptionEffect : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float _intensity;
    public Material _material;
    public Material _preProcessMaterial;
    float _timer;
    public float _intensityBackAndForthRate = 1;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The zero check skips the temporary texture and both material passes.
        if (_intensity == 0.0f)
        {
            Graphics.Blit(source, destination);
            return;
        }
        int width = source.width;
        int height = source.height;
        RenderTexture trans = RenderTexture.GetTemporary(width, height, 0, source.format);

        _timer += _intensityBackAndForthRate * Time.deltaTime;
        // PingPong over a length of 0.02 plus 0.01 keeps the value between 0.01 and 0.03. One
        // up-and-down cycle takes 0.04 of timer, so a rate of 2 cycles every 0.02 seconds.
        _preProcessMaterial.SetFloat("_Intensity", 0.01f + Mathf.PingPong(_timer, 0.02f));
        Graphics.Blit(source, trans, _preProcessMaterial);

        _material.SetTexture("_DistortionMap", trans);
        _material.SetFloat("_Intensity", _intensity);
        Graphics.Blit(source, destination, _material);
        // The texture goes back to the pool only after the final blit has read it.
        RenderTexture.ReleaseTemporary(trans);
    }
}
