/*
 * Each late update makes this sprite copy another sprite's collection, frame and horizontal flip,
 * and gives it an outline-shader material. Materials are cached per main texture and destroyed
 * along with the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterOutlineHandler : MonoBehaviour
{
	public tk2dSprite _sprite;
	public tk2dSprite _spriteToCopy;
	public Shader _shader;

	private Dictionary<Texture, Material> _materialCache = new Dictionary<Texture, Material>();

	void Reset()
	{
		_sprite = GetComponentInChildren<tk2dSprite>();
	}

	void OnDestroy()
	{
		foreach (Material mat in _materialCache.Values)
		{
			Destroy(mat);
		}

		_materialCache.Clear();
	}

	void LateUpdate()
	{
		_sprite.Collection = _spriteToCopy.Collection;
		_sprite.spriteId = _spriteToCopy.spriteId;
		_sprite.FlipX = _spriteToCopy.FlipX;

		// Reading material makes a per-renderer copy; its shader is replaced and it is cached, so
		// later frames with this texture reuse it through sharedMaterial.
		if (!_materialCache.ContainsKey(_sprite.CachedRenderer.sharedMaterial.mainTexture))
		{
			_sprite.CachedRenderer.material.shader = _shader;
			_materialCache.Add(_sprite.CachedRenderer.sharedMaterial.mainTexture, _sprite.CachedRenderer.material);
		}
		else
		{
			_sprite.CachedRenderer.sharedMaterial = _materialCache[_sprite.CachedRenderer.sharedMaterial.mainTexture];
		}
	}
}
