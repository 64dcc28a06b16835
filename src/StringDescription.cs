/*
 * Perk description whose value is the localized text of _localizationKey.
 */
using UnityEngine;

public class StringDescription : IUIperkDescription
{
	public string _localizationKey;

	#region implemented abstract members of IUIperkDescription

	public override string GetDescriptionValue()
	{
		return GameUtil.LocalizeText(_localizationKey);	
	}

	#endregion
}
