/*
 * Button for the pause menus that reports its selection to the canvas's menu selector, plays
 * select and action sounds, runs every BaseMenuAction on its object when submitted, and passes
 * cancel to the nearest BackEventHandler above it. OnEnable must run first in play mode, because
 * the other handlers rely on the references and enable time it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButton : Button, ICancelHandler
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
			// Takes the first BaseMenuSelector under the enclosing Canvas, inactive ones included;
			// indexing [0] throws if there is none.
			_selector = this.GetComponentInParent<Canvas>().GetComponentsInChildren<BaseMenuSelector>(true)[0];
			_pauseScreen = PauseScreen.GetInstance();
			_audioManager = _pauseScreen.GetComponentsInChildren<AudioManager>( true )[0];
			// Real time since startup is not affected by Time.timeScale, so the 0.2 s guard below
			// counts wall-clock time.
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
			// A press counts as a click straight away, but only once more than 0.2 s has passed
			// since enable.
			base.OnPointerClick( eventData );
		}
	}

	public override void OnSelect( BaseEventData eventData )
	{
		_selector.SelectMenuAction( this.gameObject );

		// The select sound plays only when selection moves here from another object, and never
		// within 0.2 s of enabling.
		if ( (Time.realtimeSinceStartup - _enableTime) > 0.2f && _pauseScreen._lastSelectedGameObject != this.gameObject ) {
			_audioManager.PlaySound( "SelectSound" );
		}

		_pauseScreen._lastSelectedGameObject = this.gameObject;

		ActionDelegateOverride.Invoke(OnSelected);

		base.OnSelect( eventData );
	}

	public override void OnSubmit( BaseEventData eventData )
	{
		base.OnSubmit( eventData );
		Activate();
	}

	public void ConditionalSelect()
	{
		if ( this.gameObject.activeInHierarchy && EventSystem.current != null )
		{
			Select();
		}
	}

	private void Activate()
	{
		// Each BaseMenuAction on this object runs, in GetComponents order, before the action sound
		// plays.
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

	public void SetEnabled(bool isEnabled) {
		this.enabled = isEnabled;

		Text[] texts = this.GetComponentsInChildren<Text>(true);
		Text text = null;
		if (texts.Length > 0) {
			text = texts[0];
		}

		TMPro.TMP_Text textPro = this.GetComponentInChildren<TMPro.TMP_Text>(true);

		if (text != null) {
			// Only the first Text and first TMP_Text found below the button are recoloured, using
			// the button's normal or disabled colour.
			text.color = (isEnabled ? this.colors.normalColor : this.colors.disabledColor);
		}
		if (textPro != null) {
			textPro.color = (isEnabled ? this.colors.normalColor : this.colors.disabledColor);
		}
	}
}
