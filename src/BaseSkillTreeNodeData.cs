using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a skill-tree node shows and sells, read by its SkillTreeNodeButton, the SkillTreeManager's
/// description panel and the links between nodes. The base is a node that sells nothing: it is
/// always available, has no ranks and no requirements.
/// Upgrade and perk nodes override what they sell.
/// </summary>
public abstract class BaseSkillTreeNodeData : MonoBehaviour
{
	[Tooltip("Which flavor text the node shows")]
	[SerializeField]
	protected FlavorType _flavorType = FlavorType.NONE;

	public abstract string GetTitleString();

	/// <summary>
	/// The localized description; perk nodes give keys joined by "///" instead, which the manager
	/// resolves.
	/// </summary>
	public abstract string GetDescriptionString();

	/// <summary>Empty when the node has no flavor text (the manager then hides the flavor panel).</summary>
	public virtual string GetFlavorString()
	{
		return string.Empty;
	}

	/// <summary>The unit put after the node's values, e.g. " sec"; none by default.</summary>
	public virtual string GetUnit()
	{
		return string.Empty;
	}

	/// <summary>Shows the node's rank; isBought is true right after a purchase.</summary>
	public virtual void UpdateHighlights(int rank, bool isBought)
	{
	}

	public virtual bool AreRequirementMet()
	{
		return true;
	}

	public virtual bool IsAvailable()
	{
		return true;
	}

	public virtual bool isPerk
	{
		get { return false; }
	}

	public virtual bool isBuyable
	{
		get { return false; }
	}

	/// <summary>The upgrade this node sells; UPGRADE_DESCRIPTION for a node that sells none.</summary>
	public virtual UpgradeData.UpgradeType upgradeType
	{
		get { return UpgradeData.UpgradeType.UPGRADE_DESCRIPTION; }
	}

	/// <summary>The id its rank is saved under.</summary>
	public virtual string upgradeId
	{
		get { return gameObject.name; }
	}

	public virtual int currentRank
	{
		get { return 0; }
	}

	public virtual int maxRank
	{
		get { return 0; }
	}

	/// <summary>The image tinted with the node's upgrade color; none by default.</summary>
	public virtual Image imageToColor
	{
		get { return null; }
	}
}
