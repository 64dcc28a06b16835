/*
 * Slider that takes part in menu navigation: hovering selects it, selecting notifies the menu
 * selector and plays a sound when the selection changes, and cancel goes to the nearest
 * BackEventHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuSlider : Slider, ICancelHandler
{
	private BaseMenuSelector _selector;
	private AudioManager _audioManager;
	private PauseScreen _pauseScreen;

	public ActionDelegate<System.Action> OnSelected = new ActionDelegate<System.Action>();

	protected override void Start()
	{
		base.Start();

		// Unlike the other menu controls, references are taken once in Start, only active
		// selectors are searched, and the PauseScreen must be a parent of the slider.
		_selector = this.GetComponentInParent<Canvas>().GetComponentsInChildren<BaseMenuSelector>( false )[0];
		_pauseScreen = this.GetComponentInParent<PauseScreen>();
		_audioManager = _pauseScreen.GetComponentsInChildren<AudioManager>( true )[0];
	}

	public override void OnPointerEnter( PointerEventData eventData )
	{
		base.OnPointerEnter( eventData );
		if ( EventSystem.current != null )
		{
			Select();
		}
	}

	public override void OnSelect( BaseEventData eventData )
	{
		// There is no 0.2 s guard here, so the select sound can play right after the slider
		// appears.
		base.OnSelect( eventData );
		_selector.SelectMenuAction( this.gameObject );

		if ( _pauseScreen._lastSelectedGameObject != this.gameObject ) {
			_audioManager.PlaySound( "SelectSound" );
		}

		_pauseScreen._lastSelectedGameObject = this.gameObject;

		ActionDelegateOverride.Invoke(OnSelected);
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
