/*
 * Makes each skill tree node a UI Button that reports to the SkillTreeManager in its parents and
 * reads its data from a BaseSkillTreeNodeData on the same object. Selection, by navigation or
 * mouse hover, refreshes the manager's description panel; submit attempts a purchase and plays a
 * success or failure sound. Clicks fire on pointer press, after a short delay from enabling,
 * rather than on release. Navigation refuses to move onto non-interactable neighbours, and node
 * color is refreshed after each purchase through the manager's SkillPurchased event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillTreeNodeButton : Button, ICancelHandler 
{
	/// <summary>
	/// Real time at the last enable, used by OnPointerDown to ignore presses in the first 0.2
	/// seconds.
	/// </summary>
	private float _enableTime;

	private BaseSkillTreeNodeData _data;
	private SkillTreeManager _manager;

	public BaseSkillTreeNodeData data
	{
		get{return _data;}
	}

	public SkillTreeManager manager
	{
		get { return _manager; }
	}

	public ActionDelegate<System.Action> OnSelected = new ActionDelegate<System.Action>();

	protected override void Awake()
	{	
		_data = GetComponent<BaseSkillTreeNodeData>();
		_manager = GetComponentInParent<SkillTreeManager>();

		// Selectable also runs in edit mode; the play-mode guard keeps subscriptions and save-data
		// lookups out of the editor.
		if(Application.isPlaying)
		{
			// Every node recolors after any purchase in the tree.
			_manager.SkillPurchased.AddAction(OnSkillTreePruchase);
	
			if(_data.AreRequirementMet())
			{
				_data.UpdateHighlights(GameUtil.UpgradeManager.GetUpgradeRank(_data.upgradeType, _data.upgradeId), false);
			}


			UpdateNodeColor();

		}

		base.Awake();
	}

	protected override void OnEnable()
	{	
		base.OnEnable();

		if(Application.isPlaying)
		{
			_enableTime = Time.realtimeSinceStartup;
			// Paired with the RemoveAction in OnDisable so each enable adds exactly one
			// subscription.
			GameUtil.CurrencyManager.NormalCurrencyChanged.AddAction(UpdateCurrencyState);
			UpdateCurrencyState(0f);

			// Availability sets interactable, which the FindSelectableOn overrides use to block
			// navigation onto locked nodes.
			if(_data.IsAvailable())
			{
				interactable = true;
			}
			else
			{
				interactable = false;
			}
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		if(Application.isPlaying)
		{
			GameUtil.CurrencyManager.NormalCurrencyChanged.RemoveAction(UpdateCurrencyState);
		}
	}

	private void UpdateCurrencyState(float currencyChange)
	{
	}

	public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);

		if(EventSystem.current != null)
		{
			Select();
		}
	}

	public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Example: enabled at 10.0s, a press at 10.15s is ignored and one at 10.25s goes through.
		// The click is raised here, on press, through base.OnPointerClick.
		if(Time.realtimeSinceStartup - _enableTime > 0.2f &&
		   EventSystem.current != null)
		{
			base.OnPointerDown(eventData);
			base.OnPointerClick(eventData);
		}
	}

    public override Selectable FindSelectableOnDown()
    {
        // Returns null when the neighbour is missing or not interactable, so focus stays on this
        // node instead of moving onto a locked one.
        Selectable next = base.FindSelectableOnDown();
        if (next != null && next.interactable)
            return next;
        else
            return null;
    }

    public override Selectable FindSelectableOnUp()
    {
        Selectable next = base.FindSelectableOnUp();
        if (next != null && next.interactable)
            return next;
        else
            return null;
    }

    public override Selectable FindSelectableOnLeft()
    {
        Selectable next = base.FindSelectableOnLeft();
        if (next != null && next.interactable)
            return next;
        else
            return null;
    }

    public override Selectable FindSelectableOnRight()
    {
        Selectable next = base.FindSelectableOnRight();
        if (next != null && next.interactable)
            return next;
        else
            return null;
    }

	/// <summary>
	/// Left empty because the click is raised on press in OnPointerDown, so a release triggers
	/// nothing more.
	/// </summary>
	public override void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
	{
	}

	public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
	{
	}

	public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		// The object the EventSystem selected first gets no Move sound; clearing
		// firstSelectedGameObject lets later selections of it play the sound.
		if(EventSystem.current.firstSelectedGameObject != EventSystem.current.currentSelectedGameObject)
		{
			_manager.audioManager.PlaySound("Move");
		}
		else
		{
			EventSystem.current.firstSelectedGameObject = null;
		}
		// The panel updates before base.OnSelect and before OnSelected listeners run.
		_manager.UpdateUpgradeDescription(_data);
        base.OnSelect(eventData);
		ActionDelegateOverride.Invoke(OnSelected);
	}

	public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		base.OnDeselect(eventData);
	}
	
	public override void OnSubmit (UnityEngine.EventSystems.BaseEventData eventData)
	{
		// Only buyable nodes with requirements met attempt a purchase; a failed TryPurchaseUpgrade
		// means max rank or too few shards, and the shard message shows only below max rank.
		if(_data.isBuyable)
		{
			if(_data.AreRequirementMet() )
			{
				bool success = _manager.TryPurchaseUpgrade(_data);
				
				if(success)
				{
					_manager.audioManager.PlaySound("Success");
					// Highlights are redrawn from the new rank, and base.OnSubmit runs only after
					// success, so onClick listeners fire only for completed purchases.
					_data.UpdateHighlights(GameUtil.UpgradeManager.GetUpgradeRank(_data.upgradeType, _data.upgradeId), true);
					base.OnSubmit(eventData);
				}
				else
				{
					_manager.audioManager.PlaySound("Failure");
					if(_data.currentRank != _data.maxRank)
					{
						GameUtil.DynamicTextManager.DisplayText(GameUtil.LocalizeText("Global.NotEnoughShards"),0.5f, false);
					}
				}
			}
			else
			{	
				_manager.audioManager.PlaySound("Failure");
			}
		}
	}

	public void ConditionalSelect()
	{
		// Selects only when the node is active in the hierarchy and an EventSystem exists;
		// otherwise it does nothing.
		if(gameObject.activeInHierarchy &&
		   EventSystem.current != null)
		{
			Select();
		}
	}


	void ICancelHandler.OnCancel(BaseEventData eventData)
	{
		// Cancel is forwarded to the nearest BackEventHandler above the node; without one it is
		// ignored.
		BackEventHandler backHandler = GetComponentInParent<BackEventHandler>();
		if(backHandler != null)
		{
			backHandler.Cancel(eventData);
		}
	}

	#region Node Color Related

	protected virtual void UpdateNodeColor()
	{
		// Only buyable nodes are recolored; others keep their current image color.
		if(_data.isBuyable)
		{
			Color tempColor = GameUtil.UpgradeManager.GetUpgradeDefine(data.upgradeType).upgradeColor;
			if(!data.AreRequirementMet())
			{
				// Unmet requirements darken the upgrade color: with red (1,0,0), black and 0.65,
				// the result is (0.35,0,0).
				data.imageToColor.color = Color.Lerp(tempColor,
				                                     _manager._lockedColor,
				                                     _manager._lockedLerpValue);
			}
			else
			{
				data.imageToColor.color = tempColor;
			}
		}
	}

	private void OnSkillTreePruchase(UpgradeData.UpgradeType type, int currentRank)
	{
		// The arguments are ignored; the node recomputes its color from current data.
		UpdateNodeColor();
	}

	#endregion Node Color Related
}
