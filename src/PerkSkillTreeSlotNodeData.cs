/*
 * Represents one selectable perk, fixed by the perkType field, in the perk picker. Availability
 * and the displayed tier come from the save game's perk data: the title and GetPerkTierType both
 * take the highest tier available, checking T4, then T3, then T2, before falling back to the base
 * perk. Enabling the node shows a child particle effect when the perk is available and its current
 * tier has not yet been seen by the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerkSkillTreeSlotNodeData : BaseSkillTreeNodeData 
{
	public PerkType perkType;

	private GameObject _newPerkUnlockVisualEffectGo;
	public GameObject newPerkUnlockVisualEffectGo
	{
		get { return _newPerkUnlockVisualEffectGo; }
		set {_newPerkUnlockVisualEffectGo = value;}
	}

	private void Awake()
	{
		// Inactive children are included; a ParticleSystem child is required or the .gameObject
		// access throws.
		newPerkUnlockVisualEffectGo = GetComponentInChildren<ParticleSystem>(true).gameObject;
	}




	private void OnEnable()
	{
		// Checks the unseen state of the tier member from GetPerkTierType rather than the base
		// perk, so reaching a new tier can light the effect again.
		if (IsAvailable() && SaveManager.GetInstance().currentSaveGame.perkData.HasPerkNotBeenSeenByPlayer(GetPerkTierType()))
		{
			if(newPerkUnlockVisualEffectGo != null)
			{
				newPerkUnlockVisualEffectGo.SetActive(true);
			}
		}
	}


	public override string GetTitleString()
	{
		string title = string.Empty;
		
		if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(perkType, "_T4"))
		{
			title = GameUtil.LocalizeText("Perk.Title." + perkType) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank4");
		}
		else if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(perkType, "_T3"))
		{
			title = GameUtil.LocalizeText("Perk.Title." + perkType) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank3");
		}
		else if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(perkType, "_T2"))
		{
			title += GameUtil.LocalizeText("Perk.Title." + perkType) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank2");
		}
		else
		{
			title = GameUtil.LocalizeText("Perk.Title." + perkType) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank1");
		}
		
		return title;
	}

	/// <summary>
	/// Builds the member name by appending the tier suffix to the base name and parsing it: for a
	/// base value P with T3 but not T4 available, it returns P_T3. Enum.Parse throws
	/// ArgumentException if no such member exists.
	/// </summary>
	public PerkType GetPerkTierType()
	{
		if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(perkType, "_T4"))
		{
			return (PerkType)System.Enum.Parse(typeof(PerkType), perkType + "_T4");
		}
		else if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(perkType, "_T3"))
		{
			return (PerkType)System.Enum.Parse(typeof(PerkType), perkType + "_T3");
		}
		else if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(perkType, "_T2"))
		{
			return (PerkType)System.Enum.Parse(typeof(PerkType), perkType + "_T2");
		}
		else
		{
			return perkType;
		}
	}

	public override string GetDescriptionString()
	{
		// Same "///"-separated key format as the slot node, with "/n" as the line-break token; the
		// manager localizes the pieces.
		return "Perk.Description.Pro///Perk.Description.Pro." + perkType + 
			"////n///Perk.Description.Con///Perk.Description.Con." + perkType;
	}

	public override string GetFlavorString()
	{
        // Uses the base perk type, so every tier shares one flavor text.
        return GameUtil.LocalizeText("Perk.Description.Flavor."+perkType.ToString());
	}

	public override bool IsAvailable()
	{
		return SaveManager.GetInstance().currentSaveGame.perkData.IsPerkAvailable(perkType);
	}
	
	public override bool isPerk
	{
		// Always true, so SkillTreeManager takes its perk branch for these nodes whether or not
		// the perk is available.
		get{return true;}
	}
}
