using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// What a menu entry does. MenuButton, MenuToggle and MenuInputField call Activate on every
/// BaseMenuAction of their object when the entry is submitted, and a BackEventHandler does the same
/// with the actions on its own object when a cancel reaches it.
///
/// Option entries also hold a value that is cycled with CycleRight and CycleLeft: Activate steps it
/// right, and a left or right move while the entry is selected steps it that way, unless the entry
/// navigates to a neighbour in that direction. Overrides change their value first and then call the
/// base, which asks the canvas' text-style selector to place its image again, since the entry's
/// text has changed.
/// </summary>
public class BaseMenuAction : MonoBehaviour, IMoveHandler
{
	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	public virtual void Activate()
	{
	}

	public virtual void CycleRight()
	{
		UpdateSelector();
	}

	public virtual void CycleLeft()
	{
		UpdateSelector();
	}

	/// <summary>
	/// Sent by the event system to the selected entry. Up and down are left to the entry's own
	/// navigation.
	/// </summary>
	public void OnMove(AxisEventData eventData)
	{
		if (eventData.moveDir != MoveDirection.Left && eventData.moveDir != MoveDirection.Right)
		{
			return;
		}

		// A move that leads to another entry is navigation, not a change of value.
		Selectable selectable = GetComponent<Selectable>();
		if (selectable != null)
		{
			Selectable neighbour = eventData.moveDir == MoveDirection.Left ? selectable.FindSelectableOnLeft() : selectable.FindSelectableOnRight();
			if (neighbour != null && neighbour.IsActive())
			{
				return;
			}
		}

		if (eventData.moveDir == MoveDirection.Left)
		{
			CycleLeft();
		}
		else
		{
			CycleRight();
		}
	}

	private void UpdateSelector()
	{
		Canvas canvas = GetComponentInParent<Canvas>();
		if (canvas == null)
		{
			return;
		}

		ChangeTextStyleMenuSelector[] selectors = canvas.GetComponentsInChildren<ChangeTextStyleMenuSelector>(true);
		foreach (ChangeTextStyleMenuSelector selector in selectors)
		{
			// Only the selector currently highlighting this entry needs the new placement.
			if (selector.selectedMenuObject == gameObject)
			{
				selector.UpdateHighlightSelectorImage();
			}
		}
	}
}
