/*
 * While enabled, gives the sprite the configured sorting order, restoring the renderer's earlier
 * order once disabled.
 */
using UnityEngine;

public class ChangeSortingOrderOnEnable : MonoBehaviour
{
	public tk2dSprite _sprite;
	public int _sortingOrder;
	int _previousOrder;

	void OnEnable()
	{
		_previousOrder = _sprite.CachedRenderer.sortingOrder;
		_sprite.SortingOrder = _sortingOrder;
	}

	void OnDisable()
	{
		_sprite.SortingOrder = _previousOrder;
	}
}
