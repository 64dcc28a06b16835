using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enables its objects only when every required-complete flag is set and every required-incomplete
/// flag is unset. Empty lists always enable.
/// </summary>
public class FlagEnable : MonoBehaviour, IFlagListener {

	public bool _doCheckOnEachEnable;
	public bool _doCheckOnEachFlagChange;
	public bool _checkChangesEvenWhenInactive;
	public bool _onlyCheckTemporaryFlags;
	public List<GameFlag> _requiredComplete = new List<GameFlag>();
	public List<GameFlag> _requiredIncomplete = new List<GameFlag>();
	public List<GameObject> _enableObjects = new List<GameObject>();
	public List<GameObject> _disableObjects = new List<GameObject>();

	[HideInInspector]
	public GameObject _enableIfInvalid;

	private bool _isInitialized;

	/// <summary>
	/// Moves the hidden field into the disable list once, so an object assigned there still shows
	/// when the flags do not match.
	/// </summary>
	void OnValidate()
	{

		//ensures that old data will be handled correclty
		if (_enableIfInvalid != null)
		{
			if (!_disableObjects.Contains(_enableIfInvalid))
			{
				_disableObjects.Add(_enableIfInvalid);
			}
			_enableIfInvalid = null;
		}
	}

	void Awake()
	{
		if (!_doCheckOnEachEnable) { CheckFlags(); }
	}

	void OnEnable()
	{
		//if should be checked on each flag change
		if (_doCheckOnEachFlagChange)
		{
			//if should check changes even when inactive, it should run only once (to check the first time) and control add and remove externally
			//otherwise, should just add the listener for when it gets enabled and remove when it's disabled
			if (!_checkChangesEvenWhenInactive || !_isInitialized)
			{
				// _isInitialized stays true, so with inactive checking the listener is added only
				// once and removed in OnDestroy instead of OnDisable.
				_isInitialized = true;
				if (_checkChangesEvenWhenInactive) { CheckFlags(); }
				SaveManager.GetInstance().currentSaveGame.AddFlagListener(this); 
			}
		}

		if (_doCheckOnEachEnable && !_checkChangesEvenWhenInactive) { CheckFlags(); }
	}

	void OnDisable()
	{
		//if should be checked on all disables and should stop checking for flag change when the object is inactive, remove it from the flag listening
		if (_doCheckOnEachFlagChange && !_checkChangesEvenWhenInactive && _isInitialized) { SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this); }
	}

	void OnDestroy()
	{
		if (_checkChangesEvenWhenInactive && _isInitialized) { SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this); }
	}

	public void FlagChanged(GameFlag flag, bool hasFlag)
	{
		// RESET_FLAGS always triggers a recheck. Changes to unlisted flags are ignored.
		if (flag == GameFlag.RESET_FLAGS ||
			_requiredComplete.Contains(flag) ||
			_requiredIncomplete.Contains(flag))
		{
			CheckFlags();
		}
	}

	public bool IsTemporary()
	{
		return _onlyCheckTemporaryFlags;
	}

	private void CheckFlags()
	{
		bool enable = true;
		foreach(GameFlag flag in _requiredComplete)
		{
			if (!SaveManager.GetInstance().currentSaveGame.HasFlag(flag, _onlyCheckTemporaryFlags))
			{
				enable = false;
			}
		}

		foreach(GameFlag flag in _requiredIncomplete)
		{
			if (SaveManager.GetInstance().currentSaveGame.HasFlag(flag, _onlyCheckTemporaryFlags))
			{
				enable = false;
			}
		}

		foreach(GameObject go in _enableObjects)
		{
			if (go != null) { go.SetActive(enable); }
		}

		foreach(GameObject go in _disableObjects)
		{
			if (go != null) { go.SetActive(!enable); }
		}
	}

}
