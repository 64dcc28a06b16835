/*
 * Handles the button that clears the perk from the slot currently open in the manager. It also
 * rebuilds its controller navigation so that it only moves between siblings under the same parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillTreePerkNavButton : SkillTreeNodeButton {

	/// <summary>
	/// Acts only while the manager's perk canvas is set. It writes PERK_NONE into that slot's
	/// index, saves all files, then closes the canvas.
	/// </summary>
	public override void OnSubmit(BaseEventData eventData) {
		if (data.AreRequirementMet()) {
			if (manager._perkCanvas)
			{
				PerkSkillTreeNodeData perkData = (PerkSkillTreeNodeData)manager.currentActivePerkNode.data;
				SaveManager.GetInstance().currentSaveGame.perkData.SetActivePerk(PerkType.PERK_NONE, perkData.index);
				SaveManager.GetInstance().SaveAllGameFiles(false);
				manager.deactivatePerkCanvas();
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Runs the navigation rebuild later, after this OnEnable returns, instead of inside it.
		Invoke("UpdateNavigation", 0.001f);
	}

	private void UpdateNavigation()
	{
		// Switching to Automatic first makes the Find calls below search by position instead of
		// returning any earlier explicit targets.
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
}
