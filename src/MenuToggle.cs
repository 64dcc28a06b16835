/*
 * Toggle with the same menu behaviour as MenuButton. Hover selects it, and a press clicks it at
 * once after a 0.2 s guard from enabling. Selection notifies the selector and plays a sound on
 * change, submit runs every BaseMenuAction on the object, and cancel goes to the nearest
 * BackEventHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuToggle : Toggle, ICancelHandler
{
	protected BaseMenuSelector _selector;
	protected AudioManager _audioManager;
	protected float _enableTime;
	protected PauseScreen _pauseScreen;

	public string _actionSound = "ActionSound";

	public ActionDelegate<System.Action> OnSelected = new ActionDelegate<System.Action>();

	protected override void OnEnable()
	{
		base.OnEnable();

		if ( Application.isPlaying )
		{
			_selector = this.GetComponentInParent<Canvas>().GetComponentsInChildren<BaseMenuSelector>( true )[0];
			_pauseScreen = PauseScreen.GetInstance();
			_audioManager = _pauseScreen.GetComponentsInChildren<AudioManager>( true )[0];
			_enableTime = Time.realtimeSinceStartup;
		}
	}

	public override void OnPointerEnter( PointerEventData eventData )
	{
		base.OnPointerEnter( eventData );
		if ( EventSystem.current != null )
		{
			Select();
		}
	}

	public override void OnPointerDown( PointerEventData eventData )
	{
		if ( (Time.realtimeSinceStartup - _enableTime) > 0.2f && EventSystem.current != null )
		{
			base.OnPointerDown( eventData );
			// Calling OnPointerClick from the press flips the toggle on press rather than on
			// release.
			base.OnPointerClick( eventData );
		}
	}

	public override void OnSelect( BaseEventData eventData )
	{
		_selector.SelectMenuAction( this.gameObject );

		if ( (Time.realtimeSinceStartup - _enableTime) > 0.2f && _pauseScreen._lastSelectedGameObject != this.gameObject ) {
			_audioManager.PlaySound( "SelectSound" );
		}

		// Recorded after the sound check, so selecting this same object again stays silent.
		_pauseScreen._lastSelectedGameObject = this.gameObject;

		ActionDelegateOverride.Invoke(OnSelected);

		base.OnSelect( eventData );
	}

	public override void OnSubmit( BaseEventData eventData )
	{
		base.OnSubmit( eventData );
		// Submit first lets the base Toggle react, then runs the attached actions and plays the
		// action sound.
		Activate();
	}

	public void ConditionalSelect()
	{
		// Selects only when the toggle is active in the hierarchy and an EventSystem exists.
		if ( this.gameObject.activeInHierarchy && EventSystem.current != null )
		{
			Select();
		}
	}

	private void Activate()
	{
		BaseMenuAction[] _menuActions = this.GetComponents<BaseMenuAction>();
		foreach ( BaseMenuAction b in _menuActions )
		{
			b.Activate();
		}
		
		if ( _actionSound != string.Empty && _actionSound != string.Empty ) {
			_audioManager.PlaySound( _actionSound );
		}
	}

	void ICancelHandler.OnCancel( BaseEventData eventData )
	{
		BackEventHandler backEventHandler = GetComponentInParent<BackEventHandler>();
		if ( backEventHandler != null )
		{
			backEventHandler.Cancel( eventData );
		}
	}
}
