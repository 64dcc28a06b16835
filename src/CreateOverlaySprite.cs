/*
 * Keeps a single "_OL" overlay child in step with the parent sprite. UpdateOverlay reuses the
 * first child whose name contains "_OL". Otherwise it creates one, but only if the collection has
 * the current sprite's name plus "_OL". SetOverlayValues places the child at _zOffset with
 * identity rotation and unit scale, copies the collection, sorting layer and order, applies
 * _overlayColor, and copies the clip rectangle when both objects are clipped sprites. Start
 * disables the component, so it does no per-frame work.
 */
using UnityEngine;


public class CreateOverlaySprite : MonoBehaviour 
{
	public Color _overlayColor = Color.white;
	public float _zOffset = -0.1f;
	
	public void Start()
	{
		this.enabled = false;
	}
	
	public void UpdateOverlay()
	{
		GameObject ChildOl = HasChildOverlay();
		if (ChildOl != null)
		{
			SetOverlayValues(ChildOl);
		}
		else
		{
			CreateOverlay();
		}
	}
	
	private void CreateOverlay()
	{
		if (GetComponent<tk2dBaseSprite>().Collection.GetSpriteIdByName(GetComponent<tk2dBaseSprite>().GetCurrentSpriteDef().name + "_OL", -1) != -1)
		{
			GameObject ChildOl = new GameObject();
				
			if (GetComponent<tk2dClippedSprite>() != null)
				ChildOl.AddComponent<tk2dClippedSprite>();
			else
				ChildOl.AddComponent<tk2dSprite>();
			
			SetOverlayValues(ChildOl);
		}
	}
	
	private void SetOverlayValues(GameObject ChildOl)
	{
		tk2dBaseSprite bS = GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite cSprite = ChildOl.GetComponent<tk2dBaseSprite>();
			
		ChildOl.name = this.name + "_OL";
		ChildOl.transform.SetParent(this.transform);
		ChildOl.transform.localPosition = new Vector3(0,0,_zOffset);
		ChildOl.transform.localRotation = Quaternion.identity;
		ChildOl.transform.localScale = Vector3.one;
		ChildOl.layer = 1;
		cSprite.Collection = bS.Collection;
		cSprite.SetSprite(bS.GetCurrentSpriteDef().name + "_OL");
		cSprite.color = _overlayColor;
		cSprite.CachedRenderer.sortingLayerID = bS.CachedRenderer.sortingLayerID;
		cSprite.SortingOrder = bS.SortingOrder;
       
		if (ChildOl.GetComponent<tk2dClippedSprite>() != null && GetComponent<tk2dClippedSprite>() != null)
		{
			tk2dClippedSprite cClippedSprite = ChildOl.GetComponent<tk2dClippedSprite>();
			tk2dClippedSprite pClippedSprite = GetComponent<tk2dClippedSprite>();
			
			cClippedSprite.ClipRect = pClippedSprite.ClipRect;
		}
	}
	
	/// <summary>
	/// Returns the first child whose name contains "_OL", or null when no child matches or there
	/// are no children.
	/// </summary>
	private GameObject HasChildOverlay()
	{
		if (transform.childCount != 0)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				GameObject child = transform.GetChild(i).gameObject;
				if (child.name.Contains ("_OL"))
				{
					return child;
				}
			}
		}
		return null;
	}
}
