/*
 * Moves both selector images into the chosen menu item before the base selection runs, so they
 * bracket the item's contents in its layout order.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoundedMenuSelector : BaseMenuSelector
{
	public Image _selectorLeft;
	public Image _selectorRight;

	public float _offsetFromBound;

	public override void SelectMenuAction(GameObject menuObject)
	{
		HorizontalLayoutGroup group = menuObject.GetComponentsInChildren<HorizontalLayoutGroup>(true)[0];
		// Spacing is raised to at least _offsetFromBound, and a larger existing value is kept.
		group.spacing = Mathf.Max(_offsetFromBound, group.spacing);

		_selectorLeft.rectTransform.SetParent(menuObject.transform);
		_selectorRight.rectTransform.SetParent(menuObject.transform);

		_selectorLeft.rectTransform.SetAsFirstSibling();
		_selectorRight.rectTransform.SetAsLastSibling();

		base.SelectMenuAction(menuObject);
	}
}
