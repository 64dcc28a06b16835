/*
 * Adds or refreshes one "_Grit" child that overlays the parent with a grit variant of its current
 * sprite. UpdateGrit looks for an existing child whose name contains "_Grit". If one is found it
 * is re-synced; otherwise CreateGrit builds one, but only when the variant exists in the
 * collection. The child copies the parent's sprite type, so a clipped parent gets a clipped child
 * whose clip rectangle is copied over. Start disables the component, so it does no per-frame work.
 */
using UnityEngine;


public class CreateGritSprite : MonoBehaviour 
{
	public Color _gritColor = Color.white;
	public float _zOffset = -0.2f;
	
	public void Start()
	{
		this.enabled = false;
	}
	
	public void UpdateGrit()
	{
		if (transform.childCount != 0)
		{
			bool hasGrit = false;
			
			GameObject gritChild = null;
			
			for (int i = 0; i < transform.childCount; i++)
			{
				GameObject child = transform.GetChild(i).gameObject;
				if (child.name.Contains("_Grit"))
				{
					hasGrit = true;
					gritChild = child;
				}
			}
			
			if (hasGrit)
			{
				SetGritValues(gritChild);
			}
			else
			{
				CreateGrit();
			}
		}
		else
		{
			CreateGrit();
		}
	}
	
	private void CreateGrit()
	{
		tk2dBaseSprite bS = GetComponent<tk2dBaseSprite>();
		string sprite_00DefName = bS.GetCurrentSpriteDef().name;
		// The variant name drops the last two characters and appends "Grit_01", so "Rock_00"
		// becomes "Rock_Grit_01". A name shorter than two characters makes Substring throw.
		string sprite_01DefName = sprite_00DefName.Substring(0, sprite_00DefName.Length - 2) + "Grit_01";
		print (sprite_01DefName);
		
		if (bS.Collection.GetSpriteIdByName(sprite_01DefName, -1) != -1)
		{
			GameObject ChildGrit = new GameObject();

			if (GetComponent<tk2dClippedSprite>() != null)
				ChildGrit.AddComponent<tk2dClippedSprite>();
			else
				ChildGrit.AddComponent<tk2dSprite>();
			
			
			SetGritValues(ChildGrit);
			
		}
	}
	
	private void SetGritValues(GameObject ChildGrit)
	{
		tk2dBaseSprite bS = GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite cSprite = ChildGrit.GetComponent<tk2dBaseSprite>();
			
		ChildGrit.name = this.name + "_Grit";
		ChildGrit.transform.SetParent(this.transform);
		ChildGrit.transform.localPosition = new Vector3(0, 0, _zOffset);
		ChildGrit.transform.localRotation = Quaternion.identity;
		ChildGrit.transform.localScale = Vector3.one;
		cSprite.Collection = bS.Collection;
		string sprite_00DefName = bS.GetCurrentSpriteDef().name;
		cSprite.SetSprite(sprite_00DefName.Substring(0, sprite_00DefName.Length - 2) + "Grit_01");
		cSprite.color = _gritColor;
		cSprite.CachedRenderer.sortingLayerID = bS.CachedRenderer.sortingLayerID;
		cSprite.SortingOrder = bS.SortingOrder;

		if (ChildGrit.GetComponent<tk2dClippedSprite>() != null && GetComponent<tk2dClippedSprite>() != null)
		{
			tk2dClippedSprite cClippedSprite = ChildGrit.GetComponent<tk2dClippedSprite>();
			tk2dClippedSprite pClippedSprite = GetComponent<tk2dClippedSprite>();
			
			cClippedSprite.ClipRect = pClippedSprite.ClipRect;
		}
	}
}
