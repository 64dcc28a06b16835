/*
 * A restartable fade-out. Awake gathers the tk2d sprites, sprite renderers and mesh filters under
 * the target once. Each enable captures their current colours and restarts the timer. LateUpdate
 * fades alpha to zero over _fadeTime after _timeBeforeFade, then ends the sequence and destroys
 * the target. The colour lists follow the components in that fixed order and are read with one
 * running index. _canFade lets the finish run only once per enable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FadeAndDestroyOnEnable : SequentiableBehaviour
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
 	private bool _canFade;
 	
 	private void Awake()
 	{
    	_tk2dSprites = _target.GetComponentsInChildren<tk2dBaseSprite>();
    	_spriteRenderers = _target.GetComponentsInChildren<SpriteRenderer>();
    	// These arrays are gathered once, so children added after Awake are never faded.
    	_meshFilters = _target.GetComponentsInChildren<MeshFilter>();
 	}
    
    private void OnEnable()
    {
    	_fadeTimer = 0;
    	_canFade = true;
    	// Filtering again on each enable leaves the same set, since dropped filters stay dropped.
    	// Meshes that carry a tk2d sprite are faded through the sprite colour instead.
    	_meshFilters = _meshFilters.Where(p => p.GetComponent<tk2dBaseSprite>() == null).ToArray();
    	
    	// The colour lists are cleared and refilled on every enable, so the latest capture is read
    	// by index.
    	_initialColors.Clear();
    	_finalColors.Clear();
    	for (int i = 0; i < _tk2dSprites.Length; i++)
    	{
    		tk2dBaseSprite tk2dSprite = _tk2dSprites[i];
    		// Colours are read as they are at enable time, so an object re-enabled part-way
    		// through a fade starts from its partly faded alpha.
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
    		// Uses the first vertex colour, or white for a mesh without vertex colours.
    		Color initColor = _meshFilters[i].mesh.colors.Length > 0 ? _meshFilters[i].mesh.colors[0] : Color.white;
    		_initialColors.Add(initColor);
    		Color finalColor = initColor;
    		finalColor.a = 0;
    		_finalColors.Add(finalColor);
    	}
    }
    
    protected virtual void LateUpdate()
    {
    	if (_canFade)
    	{
	    	// Example: a 0.5s wait and a 1s fade give a factor of (0.8 - 0.5) / 1 = 0.3 at 0.8s.
	    	// The finish runs on the first frame where the timer is at or past 1.5s.
	    	if (_fadeTimer < _timeBeforeFade + _fadeTime)
	    	{
	    		_fadeTimer += Time.deltaTime;
	    		
	    		if (_fadeTimer > _timeBeforeFade)
	    		{
			    	int i = 0;
			    	
			    	for (int j = 0; j < _tk2dSprites.Length; j++)
			    	{
			    		tk2dBaseSprite tk2dSprite = _tk2dSprites[j];
			    		// Entries are used directly, so each gathered component is expected to
			    		// still exist throughout the fade.
			    		tk2dSprite.color = Color.Lerp(_initialColors[i], _finalColors[i], (_fadeTimer - _timeBeforeFade) / _fadeTime);
			    		i++;
			    	}
			    	
			    	for (int j = 0; j < _spriteRenderers.Length; j++)
			    	{
			    		SpriteRenderer spriteRenderer = _spriteRenderers[j];
			    		spriteRenderer.color = Color.Lerp(_initialColors[i], _finalColors[i], (_fadeTimer - _timeBeforeFade) / _fadeTime);
			    		i++;
			    	}
			    	
			    	for (int j = 0; j < _meshFilters.Length; j++)
			    	{
			    		MeshFilter meshFilter = _meshFilters[j];
		    			// Color.Lerp clamps the factor to 0..1, so the last frame lands on zero
		    			// alpha. The resulting colour is then written to every vertex.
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
	    	
	    	else
	    	{
	    		// Clearing _canFade keeps later LateUpdate calls from ending the sequence or
	    		// destroying the target again until the next enable.
	    		_canFade = false;
	    		EndSequence();
	    		Destroy(_target);
			}
    	}
    }
}
