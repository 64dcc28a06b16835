/*
 * Rebuilds Unity UI up/down navigation at runtime for one selectable, linking it to the nearest
 * enabled, interactable selectables above and below it by world Y position, chosen from every
 * selectable under the pause screen. In play mode OnEnable hooks the selection event of a
 * MenuButton or MenuSlider so the links are rebuilt each time the element is selected, and it also
 * builds them once straight away. Each rebuild also rewrites the two neighbours' navigation so
 * they point back to this element and onward to their own nearest neighbours.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Custom Option: 
///
/// Added navigation options to the skilltree buttons without setting them manually in the editor, 
/// this makes them deal with navigation to buttons on screen properly
/// 
/// </summary>
public class ModifyNavigationDynamicallyMenu : MonoBehaviour
{
	public Selectable _selectable;
	private List<Selectable> _menuSelectables;

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so the target defaults
	/// to a Selectable on the same object.
	/// </summary>
	void Reset()
	{
		_selectable = GetComponent<Selectable>();
	}

	void OnEnable()
	{
		// The event hooks are only added in play mode, but the navigation below is still built
		// once outside it.
		if(Application.isPlaying && _selectable)
		{
			if(_selectable is MenuButton)
			{
				(_selectable as MenuButton).OnSelected += UpdateNavigation;
			}
			else if(_selectable is MenuSlider)
			{
				(_selectable as MenuSlider).OnSelected += UpdateNavigation;
			}
		}

		if(_selectable)
		{
			UpdateNavigation();
		}
	}

	void OnDisable()
	{
		if(_selectable is MenuButton)
		{
			(_selectable as MenuButton).OnSelected -= UpdateNavigation;
		}
		else if(_selectable is MenuSlider)
		{
			(_selectable as MenuSlider).OnSelected -= UpdateNavigation;
		}
	}

	void UpdateNavigation()
	{
		_menuSelectables = PauseScreen.GetInstance().gameObject.GetComponentsInChildren<Selectable>().ToList();

		Navigation navigation = new Navigation();
		// Explicit mode with only up and down set leaves left and right empty, so horizontal input
		// never moves the selection off this element.
		navigation.mode = Navigation.Mode.Explicit;

		Selectable upSelectable = FindClosestButton(_selectable, true);
		Selectable downSelectable = FindClosestButton(_selectable, false);

		//Assign Selectable in selected navigation 
		navigation.selectOnUp = upSelectable;
		navigation.selectOnDown = downSelectable;
		_selectable.navigation = navigation;

		//This is an attempt to fix the movement of the selection accross the buttons since they move in the Y axis when stacked in a diagonal
		if(navigation.selectOnUp != null)
		{ 
			Navigation navUpSelectable = new Navigation();
			navUpSelectable.mode = Navigation.Mode.Explicit;
			navUpSelectable.selectOnDown = _selectable;
			// The neighbour above keeps the chain going: down returns to this element, and up goes
			// to its own nearest element above.
			navUpSelectable.selectOnUp = FindClosestButton(upSelectable, true);
			upSelectable.navigation = navUpSelectable;
		}

		if(downSelectable != null)
		{ 
			Navigation navDownSelectable = new Navigation();
			navDownSelectable.mode = Navigation.Mode.Explicit;
			navDownSelectable.selectOnDown = FindClosestButton(downSelectable, false);
			navDownSelectable.selectOnUp = _selectable;
			downSelectable.navigation = navDownSelectable;
		}
	}

	/// <summary>
	/// Compares vertical distance only and ignores X. Example: start at y 0 with candidates at y 2
	/// and y 5, so up returns the one at 2 and down returns null. On equal distances the first one
	/// found is kept, because the comparison is strict.
	/// </summary>
	Selectable FindClosestButton(Selectable selectable, bool upDirection)
	{
		float distance = 0.0f;

		Selectable closestSelectableToSelf = null;

		foreach (Selectable menuButton in _menuSelectables)
		{
			if (!menuButton.enabled || !menuButton.interactable || ReferenceEquals(menuButton, selectable))
				continue;

			if(upDirection)
			{
				distance = menuButton.transform.position.y - selectable.transform.position.y;

				if (distance > 0f)
				{
					if (closestSelectableToSelf == null)
					{
						closestSelectableToSelf = menuButton;
					}
					else if (distance < closestSelectableToSelf.transform.position.y - selectable.transform.position.y)
					{
						closestSelectableToSelf = menuButton;
					}
				}
			}
			else
			{
				distance = selectable.transform.position.y - menuButton.transform.position.y;

				if (distance > 0f)
				{
					if (closestSelectableToSelf == null)
					{
						closestSelectableToSelf = menuButton;
					}
					else if (distance < selectable.transform.position.y - closestSelectableToSelf.transform.position.y)
					{
						closestSelectableToSelf = menuButton;
					}
				}
			}
		}

		return closestSelectableToSelf;
	}
}
