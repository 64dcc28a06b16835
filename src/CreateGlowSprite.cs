/*
 * Gives a sprite inner and outer glow children, drawn from a sprite in the same collection named
 * after the current sprite plus "_GLOW". UpdateGlow scans the children by name, refreshes any glow
 * child it finds and creates whichever one is missing. Both paths go through SetGlowValues, which
 * copies the collection, sorting layer, sorting order and clip rectangle from the parent. When the
 * current sprite has no "_GLOW" variant, no glow child is kept. Start disables the component, so
 * it does no per-frame work and acts only when UpdateGlow is called.
 */
using UnityEngine;


public class CreateGlowSprite : MonoBehaviour 
{
	public Color _innerGlowColor = Color.black;
	public Color _outerGlowColor = Color.red;
	public float _zOffset = -0.3f;

	public void Start()
	{
		this.enabled = false;
	}

	public void UpdateGlow()
	{
		if (transform.childCount != 0)
		{
			bool hasInnerGlow = false;
			bool hasOuterGlow = false;

			GameObject innerGlowChild = null;
			GameObject outerGlowChild = null;

			// Name matching uses Contains, so when several children match, the last one in child
			// order is the one refreshed.
			for (int i = 0; i < transform.childCount; i++)
			{
				GameObject child = transform.GetChild(i).gameObject;
				if (child.name.Contains("_InnerGlow"))
				{
					hasInnerGlow = true;
					innerGlowChild = child;
				}
				if (child.name.Contains("_OuterGlow"))
				{
					hasOuterGlow = true;
					outerGlowChild = child;
				}
			}

			if (hasInnerGlow)
			{
				SetGlowValues(innerGlowChild, true);
			}
			else
			{
				CreateGlow(true);
			}
			if (hasOuterGlow)
			{
				SetGlowValues(outerGlowChild, false);
			}
			else
			{
				CreateGlow(false);
			}
		}
		else
		{
			CreateGlow(true);
			CreateGlow(false);
		}
	}

	private void CreateGlow(bool isInner)
	{
		tk2dBaseSprite bS = GetComponent<tk2dBaseSprite>();
		if (bS.Collection.GetSpriteIdByName(bS.GetCurrentSpriteDef().name + "_GLOW", -1) != -1)
		{
			GameObject ChildGlow = new GameObject();

			ChildGlow.AddComponent<tk2dClippedSprite>();
				
			SetGlowValues(ChildGlow, isInner);

		}
	}

	private void SetGlowValues(GameObject ChildGlow, bool isInner)
	{
		tk2dBaseSprite bS = GetComponent<tk2dBaseSprite>();
		if (bS.Collection.GetSpriteIdByName(bS.GetCurrentSpriteDef().name + "_GLOW", -1) != -1)
		{
			//Get cSprite
			tk2dBaseSprite cSprite = ChildGlow.GetComponent<tk2dBaseSprite>();
			//Get cClippedSprite
			tk2dClippedSprite cClippedSprite = ChildGlow.GetComponent<tk2dClippedSprite>();
			//Get pClippedSprite
			tk2dClippedSprite pClippedSprite = GetComponent<tk2dClippedSprite>();
				
			string name;
			Vector3 localPosition;
			Color color;
			if (isInner)
			{
				name = this.name + "_InnerGlow";
				// The inner glow sits 0.1 further along negative z than the outer glow, for
				// example -0.4 against -0.3 with the default offset, so the two layers never share
				// a depth.
				localPosition = new Vector3(0, 0, _zOffset - 0.1f);
				color = _innerGlowColor;
			}
			else
			{
				name = this.name + "_OuterGlow";
				localPosition = new Vector3(0, 0, _zOffset);
				color = _outerGlowColor;
			}
				
			ChildGlow.name = name;
			ChildGlow.transform.SetParent(this.transform);
			ChildGlow.transform.localPosition = localPosition;
			ChildGlow.transform.localRotation = Quaternion.identity;
			ChildGlow.transform.localScale = Vector3.one;
			ChildGlow.layer = 1;
			cSprite.Collection = bS.Collection;
			cSprite.SetSprite(bS.GetCurrentSpriteDef().name + "_GLOW");
			cSprite.color = color;
			cSprite.CachedRenderer.sortingLayerID = bS.CachedRenderer.sortingLayerID;
			cSprite.SortingOrder = bS.SortingOrder;
			
			if (pClippedSprite != null)
			{
				cClippedSprite.ClipRect = pClippedSprite.ClipRect;
			}
		}
		else
		{
            // This also removes an existing glow child once the parent switches to a sprite
            // without a glow variant.
            DestroyImmediate(ChildGlow);
		}
	}
}
