/*
 * Waits _timeBeforeFade seconds, then fades the tk2d sprites, sprite renderers and remaining
 * meshes under the target to zero alpha over _fadeTime seconds, and finally ends the sequence and
 * destroys the target. Start records each renderer's starting and final colour in two parallel
 * lists, in a fixed order: tk2d sprites, then sprite renderers, then meshes. LateUpdate walks the
 * same order with one shared index. Only alpha changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FadeAndDestroy : SequentiableBehaviour
{
	public float _fadeTime;
	public float _timeBeforeFade;
	public GameObject _target;
	private tk2dBaseSprite[] _tk2dSprites;
	private SpriteRenderer[] _spriteRenderers;
	private MeshFilter[] _meshFilters;
    private List<Color> _initialColors = new List<Color>();
    private List<Color> _finalColors = new List<Color>();
 	private float _fadeTimer;

    private void Start()
    {
    	_fadeTimer = 0;
    	_tk2dSprites = _target.GetComponentsInChildren<tk2dBaseSprite>();
    	_spriteRenderers = _target.GetComponentsInChildren<SpriteRenderer>();
    	_meshFilters = _target.GetComponentsInChildren<MeshFilter>();
    	// Mesh filters that also carry a tk2d sprite are dropped, because those are faded through
    	// the sprite colour in the first loop.
    	_meshFilters = _meshFilters.Where(p => p.GetComponent<tk2dBaseSprite>() == null).ToArray();
    	
    	for (int i = 0; i < _tk2dSprites.Length; i++)
    	{
    		tk2dBaseSprite tk2dSprite = _tk2dSprites[i];
    		_initialColors.Add(tk2dSprite.color);
    		Color finalColor = tk2dSprite.color;
    		finalColor.a = 0;
    		_finalColors.Add(finalColor);
    	}
    	
    	for (int i = 0; i < _spriteRenderers.Length; i++)
    	{
    		SpriteRenderer spriteRenderer = _spriteRenderers[i];
    		_initialColors.Add(spriteRenderer.color);
    		Color finalColor = spriteRenderer.color;
    		finalColor.a = 0;
    		_finalColors.Add(finalColor);
    	}
    	
    	for (int i = 0; i < _meshFilters.Length; i++)
    	{
    		// A mesh's starting colour is its first vertex colour, or white when the mesh has no
    		// vertex colours.
    		Color initColor = _meshFilters[i].mesh.colors.Length > 0 ? _meshFilters[i].mesh.colors[0] : Color.white;
    		_initialColors.Add(initColor);
    		Color finalColor = initColor;
    		finalColor.a = 0;
    		_finalColors.Add(finalColor);
    	}
    }
    
    protected virtual void LateUpdate()
    {
    	// Example: a 1s wait and a 2s fade run the fade from 1s to 3s. At 2s the blend factor is
    	// (2 - 1) / 2 = 0.5. Once the timer reaches 3s, the else branch runs instead.
    	if (_fadeTimer < _timeBeforeFade + _fadeTime)
    	{
    		_fadeTimer += Time.deltaTime;
    		
    		if (_fadeTimer > _timeBeforeFade)
    		{
		    	// i indexes the colour lists across all three loops, in the same order Start
		    	// filled them.
		    	int i = 0;
		    	
		    	for (int j = 0; j < _tk2dSprites.Length; j++)
		    	{
		    		tk2dBaseSprite tk2dSprite = _tk2dSprites[j];
		    		
		    		if (tk2dSprite != null)
		    		{
		    			// Color.Lerp clamps its factor to 0..1, so an overshoot on the last frame
		    			// lands exactly on zero alpha.
		    			tk2dSprite.color = Color.Lerp(_initialColors[i], _finalColors[i], (_fadeTimer - _timeBeforeFade) / _fadeTime);
		    			i++;
		    		}
		    	}
		    	
		    	for (int j = 0; j < _spriteRenderers.Length; j++)
		    	{
		    		SpriteRenderer spriteRenderer = _spriteRenderers[j];
		    		
		    		if (spriteRenderer != null)
		    		{
		    			spriteRenderer.color = Color.Lerp(_initialColors[i], _finalColors[i], (_fadeTimer - _timeBeforeFade) / _fadeTime);
		    			i++;
		    		}
		    	}
		    	
		    	for (int j = 0; j < _meshFilters.Length; j++)
		    	{
		    		MeshFilter meshFilter = _meshFilters[j];
		    		
		    		if (meshFilter != null)
		    		{
		    			// Each mesh gets one uniform colour written to every vertex, replacing any
		    			// per-vertex colours it had.
		    			Color32 color = Color.Lerp(_initialColors[i], _finalColors[i], (_fadeTimer - _timeBeforeFade) / _fadeTime);
		    			Mesh mesh = meshFilter.mesh;
		    			
		            	if (mesh != null)
		            	{
		            		Vector3[] verts = mesh.vertices;
		            		Color32[] colors = new Color32[verts.Length];
		            		
		            		for (int k = 0; k < verts.Length; k++)
		            		{
		            			colors[k] = color;
		            		}
		            		             
                    		mesh.colors32 = colors;
		            	}
		            	
		            	i++;
		    		}
		    	}
		    }
    	}
    	
    	else
    	{
    		EndSequence();
    		Destroy(_target);
		}
    }
}
