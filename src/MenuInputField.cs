/*
 * TMP_InputField with the same menu wiring as MenuButton: selector notification, select and action
 * sounds, the 0.2 s click guard after enabling, BaseMenuAction calls on submit, and cancel
 * forwarding to a BackEventHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class MenuInputField : TMP_InputField, ICancelHandler
{
	protected float _enableTime;
	protected BaseMenuSelector _selector;
	protected AudioManager _audioManager;
	protected PauseScreen _pauseScreen;

	public string _actionSound = "ActionSound";

	public ActionDelegate<System.Action> OnSelected = new ActionDelegate<System.Action>();

	protected override void OnEnable()
	{
		base.OnEnable();

		if (Application.isPlaying)
		{
			_selector = this.GetComponentInParent<Canvas>().GetComponentsInChildren<BaseMenuSelector>(true)[0];
			_pauseScreen = PauseScreen.GetInstance();
			_audioManager = _pauseScreen.GetComponentsInChildren<AudioManager>(true)[0];
			_enableTime = Time.realtimeSinceStartup;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		if ((Time.realtimeSinceStartup - _enableTime) > 0.2f && EventSystem.current != null)
		{
			base.OnPointerDown(eventData);
			base.OnPointerClick(eventData);
		}
	}

	public override void OnSelect(BaseEventData eventData)
	{
		_selector.SelectMenuAction(this.gameObject);

		if ((Time.realtimeSinceStartup - _enableTime) > 0.2f && _pauseScreen._lastSelectedGameObject != this.gameObject)
		{
			_audioManager.PlaySound("SelectSound");
		}

		_pauseScreen._lastSelectedGameObject = this.gameObject;

		ActionDelegateOverride.Invoke(OnSelected);

		// Forces the Highlighted visual state, with a transition rather than instantly, each time
		// the field is selected.
		this.DoStateTransition(SelectionState.Highlighted, false);

		// The base select only runs when the EventSystem does not already list this object as its
		// current selection.
		if (!object.ReferenceEquals(EventSystem.current.currentSelectedGameObject, gameObject))
		{
			base.OnSelect(eventData);
		}
	}

	public override void OnSubmit(BaseEventData eventData)
	{
		base.OnSubmit(eventData);
		Activate();
	}

	/// <summary>
	/// Protected rather than private, so subclasses can run the attached BaseMenuActions directly.
	/// </summary>
	protected void Activate()
	{
		BaseMenuAction[] _menuActions = this.GetComponents<BaseMenuAction>();
		foreach (BaseMenuAction b in _menuActions)
		{
			b.Activate();
		}

		if (_actionSound != string.Empty && _actionSound != string.Empty)
		{
			_audioManager.PlaySound(_actionSound);
		}
	}

	void ICancelHandler.OnCancel(BaseEventData eventData)
	{
		BackEventHandler backEventHandler = GetComponentInParent<BackEventHandler>();
		if (backEventHandler != null)
		{
			backEventHandler.Cancel(eventData);
		}
	}
}
