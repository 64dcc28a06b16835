/*
 * Base component for perks that expose a key, a tier and a value string for their description
 * text.
 */
using UnityEngine;

public class IUIperkDescription : MonoBehaviour {

	public virtual PerkType GetPerkType()
	{
		var tierVariationController = GetComponentInParent<PerkTierVariationEnabler>();
		if(tierVariationController != null)
		{
			// The first variation that lists this GameObject among its enableObjects gives the
			// tier. With no match, the result is PERK_NONE.
			var perkTierVariation = tierVariationController._perkTierVariations.Find(p => p.enableObjects.Contains(gameObject));
			if(perkTierVariation != null)
				return perkTierVariation.Tiertype;
		}
		return PerkType.PERK_NONE;
	}
	public virtual string GetKey()
	{
		return gameObject.name;
	}
	public virtual string GetDescriptionValue()
	{
		return "ERROR NO DESCRIPTION";
	}
}
