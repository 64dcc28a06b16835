using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Same rules as FlagEnable, but the flags come from the save game at _saveIndex. The listener
/// follows the enabled state only.
/// </summary>
public class FlagEnableForSpecificSaveGame : MonoBehaviour, IFlagListener {

	public SaveManager.SaveGameIndex _saveIndex;
	public bool _doCheckOnEachEnable;
	public bool _doCheckOnEachFlagChange;
	public bool _onlyCheckTemporaryFlags;
	public List<GameFlag> _requiredComplete = new List<GameFlag>();
	public List<GameFlag> _requiredIncomplete = new List<GameFlag>();
	public List<GameObject> _enableObjects = new List<GameObject>();
	public List<GameObject> _disableObjects = new List<GameObject>();

	[HideInInspector]
	public GameObject _enableIfInvalid;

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
		//if should be checked on each flag change, then add the listener for when it gets enabled and remove when it's disabled
		if (_doCheckOnEachFlagChange)
		{
				// Listens on the save at _saveIndex, so _saveIndex must not change while enabled
				// or the removal targets another save.
				SaveManager.GetInstance().GetSaveGame(_saveIndex).AddFlagListener(this); 
		}

		if (_doCheckOnEachEnable) { CheckFlags(); }
	}

	void OnDisable()
	{
		//if should be checked on each flag change, remove it from the flag listening when the object is inactive
		if (_doCheckOnEachFlagChange) { SaveManager.GetInstance().GetSaveGame(_saveIndex).RemoveFlagListener(this); }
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
			if (!SaveManager.GetInstance().GetSaveGame(_saveIndex).HasFlag(flag, _onlyCheckTemporaryFlags))
			{
				enable = false;
			}
		}

		foreach(GameFlag flag in _requiredIncomplete)
		{
			if (SaveManager.GetInstance().GetSaveGame(_saveIndex).HasFlag(flag, _onlyCheckTemporaryFlags))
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
