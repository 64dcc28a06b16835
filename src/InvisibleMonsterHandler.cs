/*
 * Fades a set of tk2d sprites toward a target invisibility factor and, each frame, passes the
 * factor, glow settings and invisibility colour to a custom shader. Reset copies the base colours
 * from the first sprite's material as defaults. Awake resolves seven shader property IDs in a
 * fixed order, and LateUpdate reads them by index. Values are written to per-renderer material
 * instances, not a property block.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvisibleMonsterHandler : MonoBehaviour 
{

	/// <summary>
	/// The slider limits the field to 0 to 1 in the inspector only; the property setter does not
	/// clamp.
	/// </summary>
	[Range(0,1)]
	public float _targetInvisiblityFactor;
	
	public tk2dBaseSprite[] _sprites;
	
	public Color colorR;
	public Color colorG;
	public Color colorB;

	public Color _invisColor;

	public float targetInvisiblityFactor{ 
		get{ 
			return _targetInvisiblityFactor; 
		} 
		set{ 
			_targetInvisiblityFactor = value;
		}
	}
	
	public Shader _shader;

	private float _invisbilityFactor;

	public float _invisChangeRate = 5;
	public float _glowRate = 0.2f;
	public float _glowAmplitude = 0.4f;

	void Reset()
	{
		_sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
		
		if(_sprites.Length > 0)
		{
			colorR = _sprites[0].CachedRenderer.sharedMaterial.GetColor("_RBaseColor");
			colorG = _sprites[0].CachedRenderer.sharedMaterial.GetColor("_GBaseColor");
			colorB = _sprites[0].CachedRenderer.sharedMaterial.GetColor("_BBaseColor");
		}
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

		int opacityId = Shader.PropertyToID("_InvisibilityFactor");
		_shaderIds.Add(opacityId);

		int glowRateId = Shader.PropertyToID("_GlowRate");
		_shaderIds.Add(glowRateId);

		int glowAmplitudeId = Shader.PropertyToID("_GlowAmplitude");
		_shaderIds.Add(glowAmplitudeId);

		int invisColorId = Shader.PropertyToID("_InvisibilityColor");
		_shaderIds.Add(invisColorId);

	}

	void LateUpdate()
	{
		// The shown factor moves toward the target at _invisChangeRate per second, so at rate 5 a
		// full change from 0 to 1 takes 0.2 seconds.
		_invisbilityFactor = Mathf.MoveTowards(_invisbilityFactor, _targetInvisiblityFactor, _invisChangeRate * Time.deltaTime);

		for(int i=0; i < _sprites.Length;i++)
		{
			tk2dBaseSprite sprite = _sprites[i];

			Material oldMat = sprite.CachedRenderer.material;

			sprite.CachedRenderer.material.shader = _shader;

			// Only the first sprite gets the configured colours; the other sprites get pure red,
			// green and blue as their base colours.
			if(i == 0)
			{
				sprite.CachedRenderer.material.SetColor(_shaderIds[0], colorR);
				sprite.CachedRenderer.material.SetColor(_shaderIds[1], colorG);
				sprite.CachedRenderer.material.SetColor(_shaderIds[2], colorB);
			}
			else
			{
				sprite.CachedRenderer.material.SetColor(_shaderIds[0], Color.red);
				sprite.CachedRenderer.material.SetColor(_shaderIds[1], Color.green);
				sprite.CachedRenderer.material.SetColor(_shaderIds[2], Color.blue);
			}

			sprite.CachedRenderer.material.SetFloat(_shaderIds[3], _invisbilityFactor);

			sprite.CachedRenderer.material.SetFloat(_shaderIds[4], _glowRate);
			sprite.CachedRenderer.material.SetFloat(_shaderIds[5], _glowAmplitude);

			sprite.CachedRenderer.material.SetColor(_shaderIds[6], _invisColor);

			// Reading material can create a new instance, so when the instance differs from the
			// one read before the shader swap, the earlier material is destroyed.
			if(oldMat != null)
			{
				if(sprite.CachedRenderer.material != oldMat)
				{
					Destroy(oldMat);
				}
			}

		}

	}
}
