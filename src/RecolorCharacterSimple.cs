/*
 * Recolours a set of tk2d sprites with a swap shader. Awake pushes the three base colours onto
 * every listed renderer through one shared property block. LateUpdate keeps setting _shader on
 * each sprite's shared material, which affects every renderer using that material.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecolorCharacterSimple : MonoBehaviour {

	public tk2dBaseSprite[] _sprites;
	
	public Color colorR = Color.red;
	public Color colorG = Color.green;
	public Color colorB = Color.blue;

	public Shader _shader;

	private MaterialPropertyBlock _materialPropertyBlock;
	
	void Reset()
	{
		_sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
		// Runs when the component is added or reset in the editor; it collects child sprites,
		// inactive ones included, and looks up the swap shader by name.
		_shader = Shader.Find("ProjectRed/CharacterSimpleWithSwap");
	}


	private List<int> _shaderIds = new List<int>();
	
	void Awake()
	{
		int rBaseColorId = Shader.PropertyToID("_RBaseColor");
		_shaderIds.Add(rBaseColorId);
		
		rBaseColorId = Shader.PropertyToID("_GBaseColor");
		_shaderIds.Add(rBaseColorId);
		
		rBaseColorId = Shader.PropertyToID("_BBaseColor");
		_shaderIds.Add(rBaseColorId);

		_materialPropertyBlock = new MaterialPropertyBlock();
		_materialPropertyBlock.SetColor(_shaderIds[0], colorR);
		_materialPropertyBlock.SetColor(_shaderIds[1], colorG);
		_materialPropertyBlock.SetColor(_shaderIds[2], colorB);

		for(int i=0; i < _sprites.Length;i++)
		{
			_sprites[i].CachedRenderer.SetPropertyBlock(_materialPropertyBlock);
		}
	}
	
	void LateUpdate()
	{
		
		for(int i=0; i < _sprites.Length;i++)
		{
			tk2dBaseSprite sprite = _sprites[i];
			sprite.CachedRenderer.sharedMaterial.shader = _shader;
		}
		
	}
}
