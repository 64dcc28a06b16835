using System;
using System.Collections.Generic;

/// <summary>
/// The save data of one slot, held by SaveManager and written with the other slots by its
/// SaveSystem. Everything here is serialized except the events, the flag listeners and the
/// temporary flags, which live only for the session; SetupSaveFile rebuilds them after loading.
///
/// Flags come in two kinds: saved flags and temporary flags, kept apart, so the same GameFlag can
/// be set as one kind and unset as the other. A flag listener hears only the kind its IsTemporary
/// answer names, and only when a flag really changes: (flag, true) when it is set, (flag, false)
/// when it is cleared. Clean clears every saved flag at once and tells the saved-flag listeners
/// (RESET_FLAGS, false); ClearTemporaryFlags tells the temporary-flag listeners once per cleared
/// flag. Listeners may add or remove listeners while they are told: one removed is not told again
/// in that round, one added is first told of the next change.
/// </summary>
[Serializable]
public class SaveGame
{
	[NonSerialized]
	public ActionDelegate<Action<Difficulty>> DifficultyChanged = new ActionDelegate<Action<Difficulty>>();

	public PerkData perkData = new PerkData();

	public UpgradeData upgradeSystem = new UpgradeData();

	public int elderFragments;

	/// <summary>
	/// Seconds played in this slot, added by SaveManager each time the game is paused.
	/// </summary>
	public float gameplayTime;

	/// <summary>
	/// Hashes of the room names the map has revealed.
	/// </summary>
	public List<int> discoveredRooms = new List<int>();

	/// <summary>
	/// Hashes of the voiceover clips that play only once ever.
	/// </summary>
	public List<int> playedOnceEverVO = new List<int>();

	private Difficulty _difficulty = Difficulty.NORMAL;

	private int _shards;

	private int _totalShardsGathered;

	private List<GameFlag> _flags = new List<GameFlag>();

	[NonSerialized]
	private List<GameFlag> _temporaryFlags = new List<GameFlag>();

	[NonSerialized]
	private List<IFlagListener> _flagListeners = new List<IFlagListener>();

	public Difficulty difficulty
	{
		get { return _difficulty; }
	}

	/// <summary>
	/// Every rise of the shard count is added to totalShardsGathered; spending lowers only the
	/// count, so totalShardsGathered minus shards is what was spent.
	/// </summary>
	public int shards
	{
		get { return _shards; }
		set
		{
			if (value > _shards)
			{
				_totalShardsGathered += value - _shards;
			}
			_shards = value;
		}
	}

	public int totalShardsGathered
	{
		get { return _totalShardsGathered; }
	}

	/// <summary>
	/// Rebuilds what is not saved and fills anything missing from an older file. Safe to call more
	/// than once.
	/// </summary>
	public void SetupSaveFile()
	{
		if (DifficultyChanged == null)
		{
			DifficultyChanged = new ActionDelegate<Action<Difficulty>>();
		}
		if (_flags == null)
		{
			_flags = new List<GameFlag>();
		}
		if (_temporaryFlags == null)
		{
			_temporaryFlags = new List<GameFlag>();
		}
		if (_flagListeners == null)
		{
			_flagListeners = new List<IFlagListener>();
		}
		if (perkData == null)
		{
			perkData = new PerkData();
		}
		perkData.SetupPerkData();
		perkData.InitializeUnseenPerks();
		if (upgradeSystem == null)
		{
			upgradeSystem = new UpgradeData();
		}
		if (discoveredRooms == null)
		{
			discoveredRooms = new List<int>();
		}
		if (playedOnceEverVO == null)
		{
			playedOnceEverVO = new List<int>();
		}
	}

	/// <summary>
	/// Takes the other slot's event lists and flag listeners, so whoever listened to that slot
	/// keeps hearing this one once it replaces it.
	/// </summary>
	public void CopyAllEvents(SaveGame other)
	{
		if (other == null || other == this)
		{
			return;
		}
		if (other.DifficultyChanged != null)
		{
			DifficultyChanged = other.DifficultyChanged;
		}
		if (other._flagListeners != null)
		{
			_flagListeners = other._flagListeners;
		}
		if (perkData != null && other.perkData != null)
		{
			perkData.CopyAllEvents(other.perkData);
		}
	}

	/// <summary>
	/// A slot is empty while no saved flag is set and no time has been played in it.
	/// </summary>
	public bool IsEmpty()
	{
		return _flags.Count == 0 && gameplayTime <= 0f;
	}

	/// <summary>
	/// Brings the slot back to a new game: no saved flag, normal difficulty, no perk, upgrade,
	/// currency, discovered room, played voiceover or play time. Temporary flags and listeners are
	/// kept.
	/// </summary>
	public void Clean()
	{
		_flags.Clear();
		perkData.Clean();
		upgradeSystem = new UpgradeData();
		_shards = 0;
		_totalShardsGathered = 0;
		elderFragments = 0;
		gameplayTime = 0f;
		discoveredRooms.Clear();
		playedOnceEverVO.Clear();
		ChangeDifficulty(Difficulty.NORMAL);
		NotifyFlagListeners(GameFlag.RESET_FLAGS, false, false);
	}

	public void ChangeDifficulty(Difficulty newDifficulty)
	{
		if (_difficulty != newDifficulty)
		{
			_difficulty = newDifficulty;
			ActionDelegateOverride.Invoke(DifficultyChanged, newDifficulty);
		}
	}

	public bool HasFlag(GameFlag flag, bool isTemporary = false)
	{
		return GetFlags(isTemporary).Contains(flag);
	}

	/// <summary>
	/// Setting a flag that is already set changes nothing and tells no one.
	/// </summary>
	public void AddFlag(GameFlag flag, bool isTemporary = false)
	{
		List<GameFlag> flags = GetFlags(isTemporary);
		if (!flags.Contains(flag))
		{
			flags.Add(flag);
			NotifyFlagListeners(flag, true, isTemporary);
		}
	}

	/// <summary>
	/// Returns true only when the flag was set as that kind and is now cleared.
	/// </summary>
	public bool RemoveFlag(GameFlag flag, bool isTemporary = false)
	{
		if (GetFlags(isTemporary).Remove(flag))
		{
			NotifyFlagListeners(flag, false, isTemporary);
			return true;
		}
		return false;
	}

	public void ClearTemporaryFlags()
	{
		List<GameFlag> cleared = new List<GameFlag>(_temporaryFlags);
		_temporaryFlags.Clear();
		foreach (GameFlag flag in cleared)
		{
			NotifyFlagListeners(flag, false, true);
		}
	}

	/// <summary>
	/// Like a multicast delegate, a listener added twice is told twice; each removal takes one
	/// copy away.
	/// </summary>
	public void AddFlagListener(IFlagListener listener)
	{
		if (listener != null)
		{
			_flagListeners.Add(listener);
		}
	}

	public void RemoveFlagListener(IFlagListener listener)
	{
		_flagListeners.Remove(listener);
	}

	private List<GameFlag> GetFlags(bool isTemporary)
	{
		return isTemporary ? _temporaryFlags : _flags;
	}

	private void NotifyFlagListeners(GameFlag flag, bool hasFlag, bool isTemporary)
	{
		if (_flagListeners.Count == 0)
		{
			return;
		}
		IFlagListener[] listeners = _flagListeners.ToArray();
		foreach (IFlagListener listener in listeners)
		{
			// Skips a listener removed by an earlier one in this round.
			if (_flagListeners.Contains(listener) && listener.IsTemporary() == isTemporary)
			{
				listener.FlagChanged(flag, hasFlag);
			}
		}
	}
}
