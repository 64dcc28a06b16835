/*
 * A skill-tree node for one upgrade type, identified by its GameObject name. Ranks are read
 * through UpgradeManager by type and id, and display strings come from localization keys built on
 * the type's nodeLocKeyPrefix. Highlights show the rank, and the node counts as unlocked when any
 * one listed requirement is at its max rank.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UpgradeSkillTreeNodeData : BaseSkillTreeNodeData {
	[SerializeField]
	private UpgradeData.UpgradeType _type;

	[SerializeField]
	private GameObject _enableOnFirstTimeMaxed;
	
	[SerializeField]
	private Image _imageToColor;

    [SerializeField]
    private int _maxRank = 3;
	
	// a list of object that is going to get activated for each level of the upgrade
	[SerializeField]
	private List<GameObject> _rankHighlights = new List<GameObject>();
	
	[SerializeField]
	private List<BaseSkillTreeNodeData> _requirements = new List<BaseSkillTreeNodeData>();
	
	public void ClearRequirements() {
		_requirements.Clear();
	}
	
	public void AddRequirement(BaseSkillTreeNodeData nodeData) {
		_requirements.Add(nodeData);
	}
	
	/// <summary>
	/// Runs at editor time: inspector changes recolor the node from its define, guarded because the
	/// manager or the define may be absent.
	/// </summary>
	private void OnValidate() {
		
		// color the node appropriatly
		UpgradeManager upgradeManager = GameUtil.UpgradeManager;
		
		if (upgradeManager != null && _imageToColor != null && upgradeManager.GetUpgradeDefine(_type) != null) {
			_imageToColor.color = upgradeManager.GetUpgradeDefine(_type).upgradeColor;
		}
	}
	
	private void Reset() {
		// The default picks the first Image on this object or its children.
		_imageToColor = GetComponentInChildren<Image>();
	}
	
	public override string GetTitleString() {
		return GameUtil.LocalizeText("SkillTree." + GameUtil.UpgradeManager.GetUpgradeDefine(_type).nodeLocKeyPrefix + ".Title");
	}
	
	public override string GetDescriptionString() {
		var locKey = "SkillTree." + GameUtil.UpgradeManager.GetUpgradeDefine(_type).nodeLocKeyPrefix + ".Description";
		string locValue = GameUtil.LocalizeText(locKey);
		// Localization returns the key itself when no text exists, which becomes an empty
		// description.
		if (locValue == locKey) {
			// sometimes locKey is return because there isn't a description
			locValue = string.Empty;
		}
		return locValue;
	}
	
	public override string GetFlavorString() {
		// The flavor key ends in the numeric value of _flavorType; if that key is missing, the
		// base text is used.
		var rank = ((int)_flavorType).ToString();
		var flavorLocKey = "SkillTree." + GameUtil.UpgradeManager.GetUpgradeDefine(_type).nodeLocKeyPrefix + ".Flavor." + rank;
		
		if (SmartLocalization.LanguageManager.Instance.HasKey(flavorLocKey)) {
			return SmartLocalization.LanguageManager.Instance.GetTextValue(flavorLocKey);
		}
		return base.GetFlavorString();
	}
	
	public override string GetUnit() {
		string unit = GameUtil.LocalizeText("SkillTree." + GameUtil.UpgradeManager.GetUpgradeDefine(_type).nodeLocKeyPrefix + ".Unit");
		// Units longer than one character get a leading space and a single character stays
		// attached, so "sec" becomes " sec" but "%" stays "%".
		if (unit.Length > 1) {
			unit = " " + unit;
		}
		return unit;
	}
	
	public override void UpdateHighlights (int rank, bool isBought)
	{
		// Rank 2 turns on the first two highlights and turns off the rest.
		for (int i = 0; i < _rankHighlights.Count; i++) {
			_rankHighlights[i].SetActive(i < rank);
		}
		
		// Shown only when bought at max rank; nothing here hides it again.
		if (isBought && rank == maxRank) {
			if (_enableOnFirstTimeMaxed != null) {
				_enableOnFirstTimeMaxed.SetActive(true);
			}
		}
	}
	
	public override bool AreRequirementMet() {
		
		if (_requirements.Count == 0) {
			return true;
		}
		
		// Any single maxed requirement is enough, and an empty list passes.
		foreach (var required in _requirements) {
			var requiredRank = GameUtil.UpgradeManager.GetUpgradeRank(required.upgradeType, required.upgradeId);
			if (requiredRank >= required.maxRank) {
				return true;
			}
		}
		
		return false;
	}
	
	#region interface
	public override UpgradeData.UpgradeType upgradeType {
		get {
			return _type;
		}
	}
	
	/// <summary>
	/// Saved ranks are keyed by this name, so renaming the node detaches it from its stored rank.
	/// </summary>
	public override string upgradeId {
		get {
			return gameObject.name;
		}
	}
	
	public override int currentRank {
		get {
			return GameUtil.UpgradeManager.GetUpgradeRank(upgradeType, upgradeId);
		}
	}

    public override int maxRank
    {
        get
        {
            return _maxRank;
        }
    }
	
	public override bool isBuyable {
		get {
			return true;
		}
	}
	
	public override Image imageToColor {
		get {
			return _imageToColor;
		}
	}
	#endregion
}
