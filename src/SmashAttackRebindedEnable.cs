/*
 * Shows one set of objects and hides another depending on whether the first map for the last-used
 * joystick contains the SmashAttack action. While enabled, it listens for flag, language,
 * glyph-refresh and unpause events. Each of these recomputes the state through UpdateObjects. The
 * objects are not updated in OnEnable itself, so they keep their previous state until one of these
 * events fires.
 */
using UnityEngine;
using Rewired;
using SmartLocalization;

public class SmashAttackRebindedEnable : MonoBehaviour, IFlagListener
{
	public GameObject[] _enableObjects;
	public GameObject[] _disableObjects;

	private void OnEnable()
	{
		// Registered here and removed in OnDisable, so only an active component reacts.
		SaveManager.GetInstance().currentSaveGame.AddFlagListener( this );
		if ( LanguageManager.HasInstance )
			LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
		GameUtil.GlyphsManager.RefreshTextMeshDelegate += OnControllerRefreshed;
		PauseScreen.GetInstance().GameUnPausedDelegate += OnGameUnPaused;
	}
	void OnDisable()
	{
		SaveManager.GetInstance().currentSaveGame.RemoveFlagListener( this );
		if ( LanguageManager.HasInstance )
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		GameUtil.GlyphsManager.RefreshTextMeshDelegate -= OnControllerRefreshed;
		PauseScreen.GetInstance().GameUnPausedDelegate -= OnGameUnPaused;
	}

	void OnGameUnPaused()
	{
		UpdateObjects();
	}

	void OnControllerRefreshed()
	{
		UpdateObjects();
	}

	public void FlagChanged( GameFlag flag, bool hasFlag )
	{
		UpdateObjects();
	}

	public bool IsTemporary()
	{
		return false;
	}

	private void OnChangeLanguage( LanguageManager thisLanguageManager )
	{
		UpdateObjects();
	}

	private void UpdateObjects()
	{
		// The two arrays always get opposite states, and null entries are skipped.
		bool smashRebinded = IsSmashAttackRebinded();

		for ( int i = 0; i < _enableObjects.Length; ++i )
		{
			if ( _enableObjects[i] != null )
				_enableObjects[i].SetActive( smashRebinded );
		}
		for ( int i = 0; i < _disableObjects.Length; ++i )
		{
			if ( _disableObjects[i] != null )
				_disableObjects[i].SetActive( !smashRebinded );
		}
	}
	private bool IsSmashAttackRebinded()
	{
		// Only player 0's maps are checked.
		Player player = ReInput.players.GetPlayer( 0 );

		ControllerMap joystickMap = null;

		Joystick firstActiveJoystick = ( Joystick )ReInput.controllers.GetLastActiveController( ControllerType.Joystick );
		if ( firstActiveJoystick != null )
		{
			// Looks up the first map of category 0 for that specific joystick by its id.
			joystickMap = player.controllers.maps.GetFirstMapInCategory( ControllerType.Joystick, firstActiveJoystick.id, 0 );
		}
		if ( joystickMap != null )
		{
			return joystickMap.ContainsAction( "SmashAttack" );
		}
		// With no joystick used yet, or no map found, the result is false, so the _disableObjects
		// set is shown.
		return false;
	}
}
