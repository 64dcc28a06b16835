/*
 * Each rendered frame, writes _intensity into the material property named by
 * _intensityShaderString and renders the frame through the material.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostProcessShader : MonoBehaviour
{
    public Material _material;
    public float _intensity = 1.0f;
    public string _intensityShaderString = "_GlobalIntensity";

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        _material.SetFloat(_intensityShaderString, _intensity);
        Graphics.Blit(source, destination, _material);
    }
}
