/*
 * Recolors two groups of UI images each time the object is enabled, taking a background and an
 * icon color from the highest perk tier that the current save reports as available for the set
 * perk type. Tiers are checked from four down to two, and tier one is used when none of them is
 * available.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChangeImagesColorOnEnable : MonoBehaviour
{
	public List<Image> _recolorBgImages;
	public List<Image> _recolorIconsImages;
	public PerkType _perkType;

	public Color _t1BgColor;
	public Color _t1IconsColor;
	public Color _t2BgColor;
	public Color _t2IconsColor;
	public Color _t3BgColor;
	public Color _t3IconsColor;
	public Color _t4BgColor;
	public Color _t4IconsColor;

	void OnEnable()
	{
		Color bgColor = Color.white;
		Color iconsColor = Color.white;

		if (SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(_perkType, "_T4"))
		{
			bgColor = _t4BgColor;
			iconsColor = _t4IconsColor;
		}
		else if (SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(_perkType, "_T3"))
		{
			bgColor = _t3BgColor;
			iconsColor = _t3IconsColor;
		}
		else if (SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(_perkType, "_T2"))
		{
			bgColor = _t2BgColor;
			iconsColor = _t2IconsColor;
		}
		else
		{
			bgColor = _t1BgColor;
			iconsColor = _t1IconsColor;
		}

		// Only the RGB values come from the tier color, and each image keeps its own alpha, so an
		// image that is faded or hidden stays that way.
		foreach (var img in _recolorBgImages)
			img.color = new Color(bgColor.r, bgColor.g, bgColor.b, img.color.a);

		foreach (var img in _recolorIconsImages)
			img.color = new Color(iconsColor.r, iconsColor.g, iconsColor.b, img.color.a);
	}
}
