/*
 * Counts how many flag conditions hold in the current save game and switches groups of objects on
 * or off based on that count. A condition holds when a required-complete flag is set or a
 * required-incomplete flag is not. The check runs in Awake or on each enable, and optionally on
 * every flag change while enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FlagCounter : MonoBehaviour, IFlagListener {

	[Serializable]
	public class CounterObjects
	{
		/// <summary>
		/// The count this entry compares against, either exactly or as a minimum.
		/// </summary>
		public int counter;
		public List<GameObject> enableObjects;
		public List<GameObject> disableObjects;
		public bool counterIsMinimum = false;
	}

	public bool _doCheckOnEachEnable;
	public bool _doCheckOnEachFlagChange;
	public bool _onlyCheckTemporaryFlags;
	public List<GameFlag> _requiredComplete = new List<GameFlag>();
	public List<GameFlag> _requiredIncomplete = new List<GameFlag>();
	public List<CounterObjects> _enableCounter = new List<CounterObjects>();

	void Awake()
	{
		// Awake checks only when per-enable checks are off, so startup never runs the check twice.
		if (!_doCheckOnEachEnable) { CheckFlags(); }
	}

	void OnEnable()
	{
		if (_doCheckOnEachEnable) { CheckFlags(); }
		if (_doCheckOnEachFlagChange) { SaveManager.GetInstance().currentSaveGame.AddFlagListener(this); }
	}

	void OnDisable()
	{
		if (_doCheckOnEachFlagChange) { SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this); }
	}

	public bool IsTemporary()
	{
		return _onlyCheckTemporaryFlags;
	}

	public void FlagChanged(GameFlag flag, bool hasFlag)
	{
		// Any changed flag triggers a full recount, whichever flag it was.
		CheckFlags();
	}

	private void CheckFlags()
	{
		// The count ranges from 0 to the combined length of both lists.
		int counter = 0;
		foreach(GameFlag flag in _requiredComplete)
		{
			if (SaveManager.GetInstance().currentSaveGame.HasFlag(flag, _onlyCheckTemporaryFlags))
			{
				counter++;
			}
		}

		foreach(GameFlag flag in _requiredIncomplete)
		{
			if (!SaveManager.GetInstance().currentSaveGame.HasFlag(flag, _onlyCheckTemporaryFlags))
			{
				counter++;
			}
		}

		foreach (CounterObjects counterObjects in _enableCounter)
		{
			bool enable = false;
			// Two required-complete flags set and one required-incomplete flag unset give a count
			// of 3. An exact entry of 3 and a minimum entry of 2 both enable.
			if (counterObjects.counterIsMinimum)
			{
				if (counterObjects.counter <= counter)
				{
					enable = true;
				}
			}
			else if (counterObjects.counter == counter)
			{
				enable = true;
			}	
			foreach(GameObject obj in counterObjects.enableObjects)
			{
				// Unset or destroyed entries are skipped.
				if (obj) { obj.SetActive(enable); }
			}
			foreach(GameObject obj in counterObjects.disableObjects)
			{
				if (obj) { obj.SetActive(!enable); }
			}
		}
	}
}
