using UnityEngine;

/// <summary>
/// Makes the perk available in the current save each time it is enabled (a perk drop's pickup
/// part), and tells the player through the acquired-message manager. PerkDrop sets the type in its
/// Start; while it is PERK_NONE nothing is added.
/// </summary>
public class AddAvailablePerkOnEnable : MonoBehaviour
{
	public PerkType _type = PerkType.PERK_NONE;
	public string _messageStatus = "Global.AcquiredStatus.Acquired";

	private void OnEnable()
	{
		if (_type == PerkType.PERK_NONE)
		{
			return;
		}

		SaveManager.GetInstance().currentSaveGame.perkData.AddAvailablePerk(_type);

		if (GameUtil.AcquiredMessageManager != null)
		{
			GameUtil.AcquiredMessageManager.ShowMessage(AcquiredMessageManager.MessageType.PERK, GetPerkTitle(_type), GameUtil.LocalizeText(_messageStatus));
		}
	}

	/// <summary>
	/// The perk's localized title with its rank, e.g. PERK_LIFE_DRAIN_T3 gives the title of
	/// PERK_LIFE_DRAIN followed by the rank 3 suffix. Tier N (N of 2 and up) is N*1000 plus the
	/// tier-1 value.
	/// </summary>
	public static string GetPerkTitle(PerkType perkType)
	{
		int tier = (int)perkType / 1000;
		string baseName = perkType.ToString();
		if (tier >= 2)
		{
			baseName = StringUtilities.RemoveSuffixFromString(baseName, 3);
		}
		else
		{
			tier = 1;
		}
		return GameUtil.LocalizeText("Perk.Title." + baseName) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank" + tier);
	}
}
