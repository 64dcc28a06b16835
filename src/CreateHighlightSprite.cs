/*
 * Keeps a single "_HL" highlight child in step with the parent sprite. UpdateHighlight reuses the
 * first child whose name contains "_HL". Failing that, it creates one only when the collection
 * holds the current sprite's name plus "_HL". SetHighlightValues then parents the child at
 * _zOffset with identity rotation and unit scale, copies the collection, sorting layer and order,
 * tints it, and copies the clip rectangle when both objects are clipped sprites. Start disables
 * the component, so nothing runs per frame.
 */
using UnityEngine;


public class CreateHighlightSprite : MonoBehaviour 
{
	public Color _highlightColor = Color.white;
	public float _zOffset = -0.15f;
	
	public void Start()
	{
		this.enabled = false;
	}
	
	public void UpdateHighlight()
	{
		GameObject ChildHl = HasChildHighlight();
		if (ChildHl != null)
		{
			SetHighlightValues(ChildHl);
		}
		else
		{
			CreateHighlight();
		}
	}
	
	private void CreateHighlight()
	{			
		if (GetComponent<tk2dBaseSprite>().Collection.GetSpriteIdByName(GetComponent<tk2dBaseSprite>().GetCurrentSpriteDef().name + "_HL", -1) != -1)
		{
			GameObject ChildHl = new GameObject();

			// The child's sprite type follows the parent's, so a clipped parent gets a clipped
			// highlight that can take its clip rectangle.
			if (GetComponent<tk2dClippedSprite>() != null)
				ChildHl.AddComponent<tk2dClippedSprite>();
			else
				ChildHl.AddComponent<tk2dSprite>();
			
			SetHighlightValues(ChildHl);
		}
	}
	
	private void SetHighlightValues(GameObject ChildHl)
	{
		tk2dBaseSprite bS = GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite cSprite = ChildHl.GetComponent<tk2dBaseSprite>();
			
		ChildHl.name = this.name + "_HL";
		ChildHl.transform.SetParent(this.transform);
		ChildHl.transform.localPosition = new Vector3(0,0,_zOffset);
		ChildHl.transform.localRotation = Quaternion.identity;
		ChildHl.transform.localScale = Vector3.one;
		ChildHl.layer = 1;
		cSprite.Collection = bS.Collection;
		cSprite.SetSprite(bS.GetCurrentSpriteDef().name + "_HL");
		cSprite.color = _highlightColor;
		cSprite.CachedRenderer.sortingLayerID = bS.CachedRenderer.sortingLayerID;
		cSprite.SortingOrder = bS.SortingOrder;
		
		if (ChildHl.GetComponent<tk2dClippedSprite>() != null && GetComponent<tk2dClippedSprite>() != null)
		{
			tk2dClippedSprite cClippedSprite = ChildHl.GetComponent<tk2dClippedSprite>();
			tk2dClippedSprite pClippedSprite = GetComponent<tk2dClippedSprite>();
			
			cClippedSprite.ClipRect = pClippedSprite.ClipRect;
		}
	}
	
	private GameObject HasChildHighlight()
	{
		if (transform.childCount != 0)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				GameObject child = transform.GetChild(i).gameObject;
				if (child.name.Contains ("_HL"))
				{
					return child;
				}
			}
		}
		return null;
	}
}
