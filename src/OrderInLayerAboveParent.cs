/*
 * Draws this tk2d sprite one sorting order above its parent's sprite, set once in Awake: a parent
 * order of 5 gives 6.
 */
using UnityEngine;

public class OrderInLayerAboveParent : MonoBehaviour {
	void Awake () {		
		tk2dBaseSprite currentSprite = GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite parentSprite = transform.parent.GetComponent<tk2dBaseSprite>();
		if(currentSprite != null && parentSprite != null)
		{
			var currentSortOrder =  parentSprite.SortingOrder;
			currentSprite.SortingOrder = currentSortOrder + 1 ;
		}

	}
}
