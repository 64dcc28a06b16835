using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The highlight of a menu canvas. The menu widgets (MenuButton, MenuToggle, MenuSlider,
/// MenuInputField) find the first selector under their canvas and call SelectMenuAction with
/// their object whenever they are selected. Subclasses restyle the new entry and then call the
/// base, which records it as the selected entry.
///
/// While its entry is still shown and usable, the selector keeps the event system from losing the
/// menu's selection: when nothing is selected any more (for example after a click beside the
/// entries), the recorded entry is selected again.
/// </summary>
public class BaseMenuSelector : MonoBehaviour
{
	protected GameObject _selectedMenuObject;

	public GameObject selectedMenuObject
	{
		get { return _selectedMenuObject; }
	}

	public virtual void SelectMenuAction(GameObject menuObject)
	{
		_selectedMenuObject = menuObject;
	}

	protected virtual void Update()
	{
		EventSystem eventSystem = EventSystem.current;
		if (eventSystem == null || eventSystem.currentSelectedGameObject != null || eventSystem.alreadySelecting)
		{
			return;
		}

		if (_selectedMenuObject == null || !_selectedMenuObject.activeInHierarchy)
		{
			return;
		}

		// An entry that was disabled or made non-interactable is not taken back.
		Selectable selectable = _selectedMenuObject.GetComponent<Selectable>();
		if (selectable != null && selectable.IsActive() && selectable.IsInteractable())
		{
			eventSystem.SetSelectedGameObject(_selectedMenuObject);
		}
	}
}
