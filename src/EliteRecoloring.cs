/*
 * Applies an elite colour swap to one tk2d sprite through a MaterialPropertyBlock, so the shared
 * material itself is not changed. Reset, which runs when the component is added or reset in the
 * editor, copies the three base colours and three swap colours from the sprite's material as
 * defaults. Awake resolves the six shader property IDs and pushes the inspector colours onto the
 * renderer once.
 */
using System.Collections.Generic;
using UnityEngine;

public class EliteRecoloring : MonoBehaviour 
{
	public tk2dSprite _sprite;

	public Color baseColor1;
	public Color baseColor2;
	public Color baseColor3;

	public Color swapColor1;
	public Color swapColor2;
	public Color swapColor3;

	private MaterialPropertyBlock _propertyBlock;

	private List<int> _shaderIds = new List<int>();

	void Reset()
	{
		// Takes the first tk2dSprite found on this object or its children, inactive ones included.
		tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>(true);

		if(sprites != null && sprites.Length > 0)
		{
			_sprite = sprites[0];

			baseColor1 = _sprite.CachedRenderer.sharedMaterial.GetColor("_RBaseColor");
			baseColor2 = _sprite.CachedRenderer.sharedMaterial.GetColor("_GBaseColor");
			baseColor3 = _sprite.CachedRenderer.sharedMaterial.GetColor("_BBaseColor");
			
			swapColor1 = _sprite.CachedRenderer.sharedMaterial.GetColor("_RSwapColor");
			swapColor2 = _sprite.CachedRenderer.sharedMaterial.GetColor("_GSwapColor");
			swapColor3 = _sprite.CachedRenderer.sharedMaterial.GetColor("_BSwapColor");
		}
		
	}

	void Awake()
	{
		int rBaseColorId = Shader.PropertyToID("_RBaseColor");
		_shaderIds.Add(rBaseColorId);

		rBaseColorId = Shader.PropertyToID("_GBaseColor");
		_shaderIds.Add(rBaseColorId);

		rBaseColorId = Shader.PropertyToID("_BBaseColor");
		_shaderIds.Add(rBaseColorId);

		int rSwapColorId = Shader.PropertyToID("_RSwapColor");
		_shaderIds.Add(rSwapColorId);
		
		int gSwapColorId = Shader.PropertyToID("_GSwapColor");
		_shaderIds.Add(gSwapColorId);

		int bSwapColorId = Shader.PropertyToID("_BSwapColor");
		_shaderIds.Add(bSwapColorId);


		// Indices 0-2 are the base colours and 3-5 the swap colours, following the order of the
		// Add calls above. Colours are applied only here, so changing the fields at runtime leaves
		// the renderer as it was.
		_propertyBlock = new MaterialPropertyBlock();
		_propertyBlock.SetColor(_shaderIds[0], baseColor1);
		_propertyBlock.SetColor(_shaderIds[1], baseColor2);
		_propertyBlock.SetColor(_shaderIds[2], baseColor3);
		_propertyBlock.SetColor(_shaderIds[3], swapColor1);
		_propertyBlock.SetColor(_shaderIds[4], swapColor2);
		_propertyBlock.SetColor(_shaderIds[5], swapColor3);

		if(_sprite != null)
			_sprite.CachedRenderer.SetPropertyBlock(_propertyBlock);
	}
}
