/*
 * Caches the materials of an optional UI image and sprite at Start. Each LateUpdate it writes real
 * time since startup into their _UnscaleTime property.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateShaderUnscaleTime : MonoBehaviour
{
    public Image _image;
    public tk2dSprite _sprite;
    
    private Material _imageMaterial;
    private Material _spriteMaterial;

    private void Start()
    {
        if(_image != null)
        {
            _imageMaterial = _image.material;
        }
        if(_sprite != null)
        {
            _spriteMaterial = _sprite.CachedRenderer.material;
        }
    }

    void LateUpdate()
    {
        if(_imageMaterial != null)
        {
            // realtimeSinceStartup ignores Time.timeScale, so the value keeps advancing while the
            // game is paused.
            _imageMaterial.SetFloat("_UnscaleTime", Time.realtimeSinceStartup);
        }

        if (_spriteMaterial != null)
        {
            _spriteMaterial.SetFloat("_UnscaleTime", Time.realtimeSinceStartup);
        }
    }
}
