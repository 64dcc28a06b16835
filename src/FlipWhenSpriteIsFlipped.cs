/*
 * Keeps the sign of _target's x and y scale in step with a tk2d sprite's flip flags. It updates on
 * each SpriteChanged event while this component is enabled.
 */
using UnityEngine;

public class FlipWhenSpriteIsFlipped : MonoBehaviour
{
    public tk2dSprite _sprite;
    public Transform _target;

    void OnEnable()
    {
        _sprite.SpriteChanged += UpdateSpriteScale;
    }

    void OnDisable()
    {
        _sprite.SpriteChanged -= UpdateSpriteScale;
    }

    private void UpdateSpriteScale(tk2dBaseSprite sprite)
    {
        // Taking absolute values undoes any earlier flip before the current flags apply; z is
        // kept.
        Vector3 scale = new Vector3(Mathf.Abs(_target.transform.localScale.x), Mathf.Abs(_target.transform.localScale.y), _target.transform.localScale.z);
        if(_sprite.FlipX)
        {  scale.x *= -1; }

        if (_sprite.FlipY)
        { scale.y *= -1; }

        _target.transform.localScale = scale;
    }
}
