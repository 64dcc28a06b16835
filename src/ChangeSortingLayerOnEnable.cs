/*
 * While enabled, moves the sprite's renderer onto the configured sorting layer, and restores the
 * layer it had before once disabled.
 */
using UnityEngine;

public class ChangeSortingLayerOnEnable : MonoBehaviour
{
	public tk2dSprite _sprite;
	public string _sortingLayerName;
	int _previousLayer;

	void OnEnable()
	{
		_previousLayer = _sprite.CachedRenderer.sortingLayerID;
		_sprite.CachedRenderer.sortingLayerName = _sortingLayerName;
	}

	void OnDisable()
	{
		_sprite.CachedRenderer.sortingLayerID = _previousLayer;
	}
}
