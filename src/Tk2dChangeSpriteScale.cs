/*
 * Applies _scale to _sprite each time the component is enabled. When either axis is zero, it also
 * hides the sprite's renderer shortly afterwards through Invoke.
 */
using UnityEngine;

public class Tk2dChangeSpriteScale : MonoBehaviour
{
	private void OnEnable()
	{
		this._sprite.scale = this._scale;
		if (this._scale.x == 0f || this._scale.y == 0f)
		{
			base.Invoke("DisableRenderer", 0.01f);
		}
	}

	private void DisableRenderer()
	{
		this._sprite.CachedRenderer.enabled = false;
	}

	public tk2dSprite _sprite;

	public Vector3 _scale;
}
