/*
 * Describes one perk slot in the skill tree, identified by a serialized slot index into the save
 * game's active perks. The slot is available when the combined values of two upgrades exceed that
 * index. It behaves as a perk node once a perk other than PERK_NONE is active in it. Title and
 * description switch between skill-tree localization keys for an empty slot and the active perk's
 * keys. Enabling the node lights a child particle effect while the slot is available and some perk
 * is still unseen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerkSkillTreeNodeData : BaseSkillTreeNodeData 
{
	public string locNodePrefix;
	public tk2dSprite _perkIcon;

	private GameObject _newPerkUnlockVisualEffectGo;
	public GameObject newPerkUnlockVisualEffectGo
	{
		get { return _newPerkUnlockVisualEffectGo; }
		set {_newPerkUnlockVisualEffectGo = value;}
	}



	#region Serialized Fields
	
	/// <summary>
	/// Zero-based slot position, compared against the unlocked slot count in IsAvailable and used
	/// to look up the active perk in save data.
	/// </summary>
	[SerializeField]
	private int _index;
	
	
	[SerializeField]
	private Image _imageToColor;

	#endregion Serialized Fields

	private void Awake()
	{
		// Inactive children are searched too, so a hidden effect is still found; the node needs a
		// ParticleSystem below it or the .gameObject access throws.
		newPerkUnlockVisualEffectGo = GetComponentInChildren<ParticleSystem>(true).gameObject;
	}

	private void OnEnable()
	{
		if(IsAvailable() && SaveManager.GetInstance().currentSaveGame.perkData.IsThereAperkUnseen())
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
		
		if(!isPerk)
		{
			title = GameUtil.LocalizeText("SkillTree." + locNodePrefix + ".Title");
		}
		else
		{
			// The rank suffix follows the highest tier available, checked from T4 down: a perk
			// with both T2 and T3 available gets the Rank3 suffix, and with none it falls back to
			// Rank1.
			PerkType activePerkType = SaveManager.GetInstance().currentSaveGame.perkData.GetActivePerk(_index);
			if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(activePerkType, "_T4"))
			{
				title = GameUtil.LocalizeText("Perk.Title." + activePerkType) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank4");
			}
			else if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(activePerkType, "_T3"))
			{
				title = GameUtil.LocalizeText("Perk.Title." + activePerkType) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank3");
			}
			else if(SaveManager.GetInstance().currentSaveGame.perkData.IsTierPerkAvailable(activePerkType, "_T2"))
			{
				title += GameUtil.LocalizeText("Perk.Title." + activePerkType) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank2");
			}
			else
			{
				title = GameUtil.LocalizeText("Perk.Title." + activePerkType) + " " + GameUtil.LocalizeText("Perk.Title.Suffix.Rank1");
			}
		}
		
		return title;
	}
	
	public override string GetDescriptionString()
	{
		string description = string.Empty;
		
		if(!isPerk)
		{
			description = GameUtil.LocalizeText("SkillTree." + locNodePrefix + ".Description");
		}
		else
		{
			PerkType activePerkType = SaveManager.GetInstance().currentSaveGame.perkData.GetActivePerk(_index);
			// Returns raw keys joined by "///", not localized text;
			// SkillTreeManager.UpdateUpgradeDescription splits it into the Pro key, Pro.<perk>,
			// "/n", the Con key and Con.<perk>, localizes each piece and turns "/n" into a line
			// break.
			description = "Perk.Description.Pro///Perk.Description.Pro." + activePerkType + 
				"////n///Perk.Description.Con///Perk.Description.Con." + activePerkType;
		}
		
		return description;
	}

	/// <summary>
	/// With this returning false, SkillTreeNodeButton.OnSubmit plays the failure sound for a
	/// buyable slot and never calls TryPurchaseUpgrade.
	/// </summary>
	public override bool AreRequirementMet()
	{
		return false;
	}

	#region Properties

	public override bool isBuyable
	{
		get
		{
			// True exactly while the slot is locked, so UpdateUpgradeDescription sends a locked,
			// empty slot through SetBuyableUpgradeDescription.
			return !(IsAvailable());
		}
	}

	public override bool IsAvailable()
	{
		// The two upgrade values are summed before the int cast; with values 2 and 1 the count is
		// 3, so indices 0 to 2 are available and index 3 is not.
		return ((int)(GameUtil.UpgradeManager.GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_PERK_SLOT) + 
		           GameUtil.UpgradeManager.GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_RESIST_5_PERK))) > _index;
	}

	public override string upgradeId
	{
		// The GameObject's name is the id passed to the upgrade manager's rank calls, so renaming
		// the node in the scene changes that id.
		get{return gameObject.name;}
	}

	public int index
	{
		get{return _index;}
	}

	public override bool isPerk
	{
		get
		{
			// Reads save data on every access, so the node switches between slot and perk
			// behaviour as soon as the active perk changes.
			PerkType selectedPerkType = SaveManager.GetInstance().currentSaveGame.perkData.GetActivePerk(_index);
			return selectedPerkType != PerkType.PERK_NONE;
		}
	}

	public override Image imageToColor
	{
		get{return _imageToColor;}
	}

	#endregion Properties
}
