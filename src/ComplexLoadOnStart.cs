/*
 * Enables a chosen object once the save game and/or options have finished loading, and not before
 * a minimum delay measured from when loading began. Loading starts in Awake or Start depending on
 * _loadOnAwake, and can start again on re-enable. StartLoading subscribes to both SaveManager
 * completion events and requests the selected files. Each completion handler sets its flag and
 * calls DoneLoading once every requested part has reported. DoneLoading then enables the object
 * now or after the rest of the delay.
 */
using UnityEngine;

public class ComplexLoadOnStart : MonoBehaviour
{
	public bool _loadOnAwake = true;
	public bool _loadOptions = true;
	public bool _loadGame = true;
	public bool _reloadOnEnable;
	public GameObject _enableWhenLoadingDone;
	public float _enablingDelay;

	private bool _gameLoaded;
	private bool _optionsLoaded;
	private float _startLoadingTime;

	private void Start()
	{
		if ( !_loadOnAwake )
			StartLoading();
	}

	private void Awake()
	{
		if ( _loadOnAwake )
		{
			StartLoading();
		}
	}

	void OnEnable()
	{
		if ( _reloadOnEnable )
		{
			if ( _gameLoaded || _optionsLoaded )
			{
				// Only reloads if an earlier load has reported at least one completion, so the
				// first enable does not start a second load.
				Invoke( "StartLoading", 0.01f );
			}
		}
	}

	private void StartLoading()
	{
		_startLoadingTime = Time.realtimeSinceStartup;
		if ( !_loadGame && !_loadOptions )
		{
			DoneLoading();
			return;
		}
		_gameLoaded = false;
		_optionsLoaded = false;
		// Removing the handlers before adding them keeps a repeated StartLoading from registering
		// each handler twice.
		SaveManager.GetInstance().SaveGameLoadingComplete -= SaveGameLoadingComplete;
		SaveManager.GetInstance().OptionsLoadingComplete -= OptionLoadingComplete;
		SaveManager.GetInstance().SaveGameLoadingComplete += SaveGameLoadingComplete;
		SaveManager.GetInstance().OptionsLoadingComplete += OptionLoadingComplete;
		if ( _loadGame )
		{
			SaveManager.GetInstance().LoadAllGameFiles();
		}
		if ( _loadOptions )
		{
			SaveManager.GetInstance().LoadOptionsFile();
		}
	}

	void OnDestroy()
	{
		SaveManager.GetInstance().SaveGameLoadingComplete -= SaveGameLoadingComplete;
		SaveManager.GetInstance().OptionsLoadingComplete -= OptionLoadingComplete;
	}

	private void DoneLoading()
	{
		// Subtracts time already spent loading from the required delay. For example, with
		// _enablingDelay 2 and loading that took 0.5 seconds, the object is enabled 1.5 seconds
		// later.
		float currentDelay = _enablingDelay - ( Time.realtimeSinceStartup - _startLoadingTime );
		if ( currentDelay > 0f )
		{
			Invoke( "EnableObject", currentDelay );
		}
		else
		{
			EnableObject();
		}
	}

	void EnableObject()
	{
		if ( _enableWhenLoadingDone != null )
		{
			_enableWhenLoadingDone.SetActive( true );
		}
	}

	private void SaveGameLoadingComplete()
	{
		_gameLoaded = true;
		// Options count as done if they were never requested, so a game-only load finishes here.
		if ( _optionsLoaded || !_loadOptions )
		{
			DoneLoading();
		}
	}
	private void OptionLoadingComplete()
	{
		_optionsLoaded = true;
		// Mirrors SaveGameLoadingComplete: a load of options alone finishes as soon as the options
		// arrive.
		if ( _gameLoaded || !_loadGame )
		{
			DoneLoading();
		}
	}
}
