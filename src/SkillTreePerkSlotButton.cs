/*
 * Button for one perk choice in the perk canvas. Submitting equips its perk into the slot held by
 * the manager's currentActivePerkNode, saves, and closes the canvas. Its Animator's Equipped flag
 * mirrors the save data. Selecting it clears the unseen marks for the perk and its tiered names.
 * Navigation is rebuilt after enable so it stays among siblings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillTreePerkSlotButton : SkillTreeNodeButton
{
	private Animator _animator;
	/// <summary>
	/// Filled lazily from the same object by whichever of OnEnable or GetPerkType runs first.
	/// </summary>
	private PerkSkillTreeSlotNodeData _perkData;

	/// <summary>
	/// Uses the same scheme as the nav button: Automatic mode first so the Find calls search by
	/// position, then each explicit link is kept only when its target shares this parent.
	/// </summary>
	private void UpdateNavigation()
	{
		Navigation t = new Navigation();
		t.mode = Navigation.Mode.Automatic;
		this.navigation = t;

		Navigation n = new Navigation();
		n.mode = Navigation.Mode.Explicit;
		n.selectOnLeft = FindSelectableOnLeft();
		n.selectOnRight = FindSelectableOnRight();
		n.selectOnUp = FindSelectableOnUp();
		n.selectOnDown = FindSelectableOnDown();
		//we can only select items on the same list. if not in the same list, set to null
		if (n.selectOnLeft != null && n.selectOnLeft.transform.parent != this.transform.parent) n.selectOnLeft = null;
		if (n.selectOnRight != null && n.selectOnRight.transform.parent != this.transform.parent) n.selectOnRight = null;
		if (n.selectOnUp != null && n.selectOnUp.transform.parent != this.transform.parent) n.selectOnUp = null;
		if (n.selectOnDown != null && n.selectOnDown.transform.parent != this.transform.parent) n.selectOnDown = null;
		this.navigation = n;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnEnable()
	{
		_animator = GetComponent<Animator>();
		if (_perkData == null)
		{
			_perkData = GetComponent<PerkSkillTreeSlotNodeData>();
		}
		// Needs an Animator on this object. Equipped takes the save's IsPerkActive result for this
		// perk type.
		_animator.SetBool("Equipped", SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(_perkData.perkType));
		
		base.OnEnable();
		Invoke("UpdateNavigation", 0.001f);
	}

	public PerkType GetPerkType()
	{
		if (_perkData == null)
		{
			_perkData = GetComponent<PerkSkillTreeSlotNodeData>();
		}
		return _perkData.perkType;
	}

	public override void OnSubmit(BaseEventData eventData) {
		if (data.AreRequirementMet()) {
			if (manager._perkCanvas)
			{
				manager.audioManager.PlaySound("EquipPerk");
				PerkSkillTreeSlotNodeData perkData = (PerkSkillTreeSlotNodeData)data;
				PerkSkillTreeNodeData perkSlotData = (PerkSkillTreeNodeData)manager.currentActivePerkNode.data;
				// The perk type comes from this button's data, and the slot index comes from the
				// node that opened the canvas.
				SaveManager.GetInstance().currentSaveGame.perkData.SetActivePerk(perkData.perkType, perkSlotData.index);
				SaveManager.GetInstance().SaveAllGameFiles(false);
				manager.deactivatePerkCanvas();
			}
		}
	}

	public override void OnSelect(BaseEventData eventData)
	{
		PerkSkillTreeSlotNodeData perkData = (PerkSkillTreeSlotNodeData)data;

		// Builds the tiered names by suffix, so a perk named X also clears X_T2, X_T3 and X_T4.
		// Enum.Parse throws an ArgumentException if any of those names is not in PerkType.
		string levelllessPerk = perkData.perkType.ToString();
		SaveManager.GetInstance().currentSaveGame.perkData.RemoveSeenPerk(perkData.perkType);
		SaveManager.GetInstance().currentSaveGame.perkData.RemoveSeenPerk((PerkType)System.Enum.Parse(typeof(PerkType), levelllessPerk + "_T2"));
		SaveManager.GetInstance().currentSaveGame.perkData.RemoveSeenPerk((PerkType)System.Enum.Parse(typeof(PerkType), levelllessPerk + "_T3"));
		SaveManager.GetInstance().currentSaveGame.perkData.RemoveSeenPerk((PerkType)System.Enum.Parse(typeof(PerkType), levelllessPerk + "_T4"));
		perkData.newPerkUnlockVisualEffectGo.SetActive(false);

		base.OnSelect(eventData);
	}
}
