/*
 * Button for one perk slot in the skill tree. When its data is buyable, submitting tries the
 * purchase; otherwise it opens the perk canvas for choosing a perk. On enable it shows the slot's
 * equipped perk icon, and it keeps the icon current through the save data's ActivePerksChanged
 * event, which is subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillTreePerkNodeButton : SkillTreeNodeButton 
{
	[SerializeField]
	private tk2dSprite _icon;

	protected override void OnEnable()
	{
		base.OnEnable();
		SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged += ChangeActivePerk;

		PerkSkillTreeNodeData perkData = (PerkSkillTreeNodeData)data;

		PerkType perkType = SaveManager.GetInstance().currentSaveGame.perkData.GetActivePerk(perkData.index);
		if(perkType != PerkType.PERK_NONE)
		{
			perkData._perkIcon.GetComponent<Renderer>().enabled = true;
			perkData._perkIcon.gameObject.SetActive(true);

			// The sprite is looked up by the perk enum's name, so each perk type needs a sprite of
			// exactly that name. Alpha is set to 1 while the existing colour is kept.
			perkData._perkIcon.spriteId = perkData._perkIcon.GetSpriteIdByName(perkType.ToString());
			Color c = perkData._perkIcon.color;
			perkData._perkIcon.color = new Color(c.r, c.g, c.b, 1.0f);
		}
		else
		{
			perkData._perkIcon.GetComponent<Renderer>().enabled = false;
		}
	}

	public override void OnSubmit(BaseEventData eventData) {
		if (data.isBuyable) {
			if (data.AreRequirementMet()) {
				// The rank passed to UpdateHighlights is read back after the purchase, so it
				// reflects the new rank.
				bool success = manager.TryPurchaseUpgrade(data);
				if (success) {
					data.UpdateHighlights(GameUtil.UpgradeManager.GetUpgradeRank(data.upgradeType, data.upgradeId), true);
					manager.audioManager.PlaySound("Success");
				}
				else {
					manager.audioManager.PlaySound("Failure");
				}
			}
			else {
				manager.audioManager.PlaySound("Failure");
			}
		} else {
			if (manager._perkCanvas)
			{
				manager.activatePerkCanvas(this);
				PerkSkillTreeNodeData perkData = (PerkSkillTreeNodeData)data;
			}
		}
	}

	/// <summary>
	/// Only toggles interactable from availability, replacing the base class's colouring.
	/// </summary>
	protected override void UpdateNodeColor() {
		this.interactable = data.IsAvailable();
	}

	protected override void OnDisable()
	{
		// Unsubscribing before base.OnDisable stops a disabled button from reacting to perk
		// changes.
		SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged -= ChangeActivePerk;
		base.OnDisable();
	}

	public override void OnSelect(BaseEventData eventData)
	{
		PerkSkillTreeNodeData perkData = (PerkSkillTreeNodeData)data;
		// The new-perk effect is hidden only once the save has no unseen perk left.
		if (perkData.newPerkUnlockVisualEffectGo != null && !SaveManager.GetInstance().currentSaveGame.perkData.IsThereAperkUnseen())
		{
			perkData.newPerkUnlockVisualEffectGo.SetActive(false);
		}
		base.OnSelect(eventData);
	}

	/// <summary>
	/// Runs on every slot's button for any change. A slot with no active perk hides its icon, while
	/// a set icon is only swapped when the event's index matches this slot's index.
	/// </summary>
	private void ChangeActivePerk(PerkType perkType, int index)
	{
		PerkSkillTreeNodeData perkData = (PerkSkillTreeNodeData)data;

		PerkType activePerk = SaveManager.GetInstance().currentSaveGame.perkData.GetActivePerk(perkData.index);
		if(activePerk == PerkType.PERK_NONE)
		{
			perkData._perkIcon.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			if(perkData.index == index)
			{
				perkData._perkIcon.GetComponent<Renderer>().enabled = true;
				perkData._perkIcon.gameObject.SetActive(true);
				perkData._perkIcon.spriteId = perkData._perkIcon.GetSpriteIdByName(perkType.ToString());
			}
		}
	}

	public PerkType GetPerkType()
	{
		PerkSkillTreeNodeData perkData = (PerkSkillTreeNodeData)data;
		return SaveManager.GetInstance().currentSaveGame.perkData.GetActivePerk(perkData.index);
	}
}
