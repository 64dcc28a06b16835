/*
 * Keeps three game save slots and one options record, each loaded and saved through its own save
 * system, and raises events when loading finishes or the game saves are reset. A loaded callback
 * prepares every slot, restores the player from the current slot and copies events from the
 * previously active game into it before marking saves ready. Options carry input maps as XML,
 * which are written from the live controllers on save and pushed back into the players on init.
 * Play time builds up between unpause and pause events from the pause screen.
 */
using System;
using UnityEngine;
using Rewired;

public class SaveManager
{
	/// <summary>
	/// Created on the first GetInstance call and reused after that.
	/// </summary>
	private static SaveManager _instance;

	/// <summary>
	/// Slot that currentSaveGame, SaveGameAs and the play-time counter work on.
	/// </summary>
	private SaveManager.SaveGameIndex _currentIndex = SaveManager.SaveGameIndex.SAVE_1;

	private SaveSystem<SaveGame> _savedGames;

	private SaveSystem<SaveOptions> _savedOptions;

	/// <summary>
	/// Game that was active before a reload or slot switch; its events are copied into the newly
	/// active slot.
	/// </summary>
	private SaveGame _previousSaveGame;

	private bool _saveGameReady;

	private bool _optionIniated;

	private bool _gameStatusSubscribed;

	/// <summary>
	/// Set on construction, reset, slot switch and unpause; GamePause measures play time from here.
	/// </summary>
	private float _lastPausedTime;

	private bool _savingEnable = true;

	private const string SAVE_GAME_NAME = "SAVE_GAME";

	private const string BACKUP_SAVE_GAME_NAME = "SAVE_GAME_BACKUP";

	private const string SAVE_OPTION_NAME = "SAVE_OPTIONS";

	private const string BACKUP_SAVE_OPTIONS_NAME = "SAVE_OPTIONS_BACKUP";

	public ActionDelegate<Action> SaveGameReset = new ActionDelegate<Action>();

	public ActionDelegate<Action> SaveGameLoadingComplete = new ActionDelegate<Action>();

	public ActionDelegate<Action> OptionsLoadingComplete = new ActionDelegate<Action>();

	public enum SaveGameIndex
	{
		SAVE_1,
		SAVE_2,
		SAVE_3,
		COUNT
	}

	/// <summary>
	/// Both save systems use a primary name and a backup name, and their loaded callbacks are
	/// hooked up here.
	/// </summary>
	public SaveManager()
	{
		this._savedGames = new SteamSaveSystem<SaveGame>("SAVE_GAME", "SAVE_GAME_BACKUP", true);
		this._savedOptions = new SteamSaveSystem<SaveOptions>("SAVE_OPTIONS", "SAVE_OPTIONS_BACKUP", true);
		this._savedOptions.LoadingComplete += new Action(this.OptionLoaded);
		this._savedGames.LoadingComplete += new Action(this.SaveGameLoaded);
		this._lastPausedTime = Time.time;
	}

	/// <summary>
	/// The controller-change handler is added only when the instance is created. The pause hooks
	/// are tried on every call until a pause screen exists.
	/// </summary>
	public static SaveManager GetInstance()
	{
		if (SaveManager._instance == null)
		{
			SaveManager._instance = new SaveManager();
			GameUtil.Input.ActiveControllerChanged += new Action(SaveManager._instance.ApplyJoystickMapping);
		}
		SaveManager._instance.TrySubscribeGameStatus();
		return SaveManager._instance;
	}

	/// <summary>
	/// Only the game saves are replaced; options stay as they are. Nothing is loaded here, so
	/// isSaveGameReady stays false until a later Load finishes.
	/// </summary>
	public void ResetSaveManager()
	{
		this._saveGameReady = false;
		// Kept so that SaveGameLoaded can copy its events into the reloaded slot.
		this._previousSaveGame = this.currentSaveGame;
		this._savedGames = new SteamSaveSystem<SaveGame>("SAVE_GAME", "SAVE_GAME_BACKUP", true);
		ActionDelegateOverride.Invoke(this.SaveGameReset);
		this._savedGames.LoadingComplete += new Action(this.SaveGameLoaded);
		this._lastPausedTime = Time.time;
		Debug.LogError("ResetSaveManager");
	}

	public SaveGame GetSaveGame(SaveManager.SaveGameIndex index)
	{
		// COUNT and anything above it give null instead of reaching the save system.
		if (index >= SaveManager.SaveGameIndex.COUNT)
		{
			return null;
		}
		return this._savedGames.GetData((int)index);
	}

	public SaveGame currentSaveGame
	{
		get
		{
			return this._savedGames.GetData((int)this._currentIndex);
		}
	}

	public SaveManager.SaveGameIndex currentSaveGameIndex
	{
		get
		{
			return this._currentIndex;
		}
		set
		{
			// Values of COUNT or more are ignored and leave the slot unchanged.
			if (value < SaveManager.SaveGameIndex.COUNT)
			{
				this._currentIndex = value;
			}
		}
	}

	public SaveOptions saveOptions
	{
		get
		{
			return this._savedOptions.GetData(0);
		}
	}

	public bool isSaveGameReady
	{
		get
		{
			return this._saveGameReady;
		}
	}

	public bool savingEnabled
	{
		get
		{
			return this._savingEnable;
		}
		set
		{
			this._savingEnable = value;
		}
	}

	public bool optionsInitiated
	{
		get
		{
			return this._optionIniated;
		}
	}

	/// <summary>
	/// True while either the game save or the options save is still writing.
	/// </summary>
	public bool isSavingGame
	{
		get
		{
			return this._savedGames.IsSaving() || this._savedOptions.IsSaving();
		}
	}

	/// <summary>
	/// On the console type where saving needs forceSave, this only switches the slot, because it
	/// passes false.
	/// </summary>
	public void SaveGameAs(SaveManager.SaveGameIndex saveIndex = SaveManager.SaveGameIndex.SAVE_1)
	{
		this._currentIndex = saveIndex;
		this.SaveAllGameFiles(false);
	}

	public void SaveAllGameFiles(bool forceSave = false)
	{
		// The save is skipped when saving is disabled or another save is still in progress, so
		// overlapping writes are not started.
		if (this._savingEnable && !this.isSavingGame)
		{
			if (GameUtil.IsConsole(ConsoleType.CONSOLE_WSA_XBOX) && !forceSave)
			{
				return;
			}
			this._savedGames.Save();
		}
	}

	/// <summary>
	/// Selecting the slot that is already current does nothing. A switch hands the old game to the
	/// new slot through CopyAllEvents and restarts play-time counting.
	/// </summary>
	public void LoadGameFile(SaveManager.SaveGameIndex loadIndex = SaveManager.SaveGameIndex.SAVE_1)
	{
		if (this._currentIndex != loadIndex)
		{
			this._previousSaveGame = this.currentSaveGame;
			this._currentIndex = loadIndex;
			this.currentSaveGame.CopyAllEvents(this._previousSaveGame);
			this._lastPausedTime = Time.time;
		}
	}

	public void LoadAllGameFiles()
	{
		this._previousSaveGame = this.currentSaveGame;
		this._savedGames.Load();
	}

	/// <summary>
	/// Puts the live player back to the current slot's state: full health, shield restored, no
	/// external force, normal gravity, then currency from the save and all buffs stopped.
	/// </summary>
	public void RestartSaveGame()
	{
		if (GameUtil.PlayerObject != null)
		{
			if (GameUtil.UpgradeManager != null)
			{
				GameUtil.UpgradeManager.ApplyUpgradeStateToGame(false);
			}
			// Any exception in the player-component block is swallowed, so currency and buffs are
			// still reset.
			try
			{
				GameUtil.PlayerPawn.health = GameUtil.PlayerPawn.maxHealth;
				if (GameUtil.PlayerPawn._shield != null)
				{
					GameUtil.PlayerPawn._shield.RestoreShield();
				}
				GameUtil.PlayerObject.GetComponent<PhysicsManager>().externalForce = Vector2.zero;
				GameUtil.PlayerObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
			}
			catch
			{
			}
			if (GameUtil.CurrencyManager != null)
			{
				GameUtil.CurrencyManager.normalShards = this.currentSaveGame.shards;
				GameUtil.CurrencyManager.elderFragments = this.currentSaveGame.elderFragments;
			}
			if (GameUtil.BuffManager != null)
			{
				GameUtil.BuffManager.StopAllBuffs();
			}
		}
	}

	public void SaveOptionsFile()
	{
		Player playerById = ReInput.players.GetPlayer(0);
		// The joystick map is taken from the first connected joystick only; on one console type
		// the stored joystick map is cleared instead.
		if (playerById.controllers.joystickCount > 0 && !GameUtil.IsConsole(ConsoleType.CONSOLE_SWITCH))
		{
			this.saveOptions.joystickXML = playerById.controllers.maps.GetFirstMapInCategory(ControllerType.Joystick, playerById.controllers.Joysticks[0].id, 0).ToXmlString();
		}
		else if (GameUtil.IsConsole(ConsoleType.CONSOLE_SWITCH))
		{
			this.saveOptions.joystickXML = string.Empty;
		}
		if (!GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
		{
			this.saveOptions.keyboardXML = playerById.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, 0).ToXmlString();
			this.saveOptions.mouseXML = playerById.controllers.maps.GetFirstMapInCategory(ControllerType.Mouse, 0, 0).ToXmlString();
			this.saveOptions.systemKeyboardXML = ReInput.players.GetSystemPlayer().controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, 0).ToXmlString();
		}
		else
		{
			this.saveOptions.keyboardXML = string.Empty;
			this.saveOptions.mouseXML = string.Empty;
			this.saveOptions.systemKeyboardXML = string.Empty;
		}
		// Volumes are read back from the mixer only when sounds are not ducked, so a lowered
		// ducking level is not stored as the user's setting.
		if (!LevelLoader.GetInstance()._isDuckingSounds)
		{
			float num = 0f;
			GameUtil.audioMusic.audioMixer.GetFloat("MasterVolume", out num);
			this.saveOptions.masterVolume = SaveOptions.ConvertAudioVolumeToFloat(num);
			GameUtil.audioMusic.audioMixer.GetFloat("MusicVolume", out num);
			this.saveOptions.musicVolume = SaveOptions.ConvertAudioVolumeToFloat(num);
			GameUtil.audioMusic.audioMixer.GetFloat("SFXVolume", out num);
			this.saveOptions.SFXVolume = SaveOptions.ConvertAudioVolumeToFloat(num);
			GameUtil.audioMusic.audioMixer.GetFloat("AmbienceVolume", out num);
			this.saveOptions.AmbienceVolume = SaveOptions.ConvertAudioVolumeToFloat(num);
			GameUtil.audioMusic.audioMixer.GetFloat("SubtitleVolume", out num);
			this.saveOptions.VoiceoversVolume = SaveOptions.ConvertAudioVolumeToFloat(num);
		}
		// Reapplies the stored joystick map to all joysticks of all players before saving.
		this.ApplyJoystickMapping();
		if (this._savingEnable)
		{
			this._savedOptions.Save();
			if (!GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
			{
				PlayerPrefs.Save();
			}
		}
	}

	public void LoadOptionsFile()
	{
		this._savedOptions.Load();
	}

	public void ApplyJoystickMapping()
	{
		// No map is added when the stored joystick XML is empty.
		if (this.saveOptions.joystickXML != string.Empty && this.saveOptions.joystickXML != string.Empty)
		{
			foreach (Player current in ReInput.players.Players)
			{
				foreach (Joystick current2 in current.controllers.Joysticks)
				{
					current.controllers.maps.AddMapFromXml(ControllerType.Joystick, current2.id, this.saveOptions.joystickXML);
				}
			}
		}
	}

	private void OptionLoaded()
	{
		this._savedOptions.GetData(0).SetupOptionsFile();
		ActionDelegateOverride.Invoke(this.OptionsLoadingComplete);
	}

	/// <summary>
	/// Loops over the three real slots, matching the SaveGameIndex entries before COUNT.
	/// </summary>
	private void SaveGameLoaded()
	{
		for (int i = 0; i < 3; i++)
		{
			this._savedGames.GetData(i).SetupSaveFile();
		}
		this.RestartSaveGame();
		if (this._previousSaveGame != null)
		{
			this._savedGames.GetData((int)this._currentIndex).CopyAllEvents(this._previousSaveGame);
		}
		// Updated so that a later reload copies from the game that has just been set up.
		this._previousSaveGame = this.currentSaveGame;
		this._saveGameReady = true;
		ActionDelegateOverride.Invoke(this.SaveGameLoadingComplete);
	}

	private void TrySubscribeGameStatus()
	{
		// Subscribes once; if no pause screen exists yet, a later GetInstance call tries again.
		if (!this._gameStatusSubscribed && PauseScreen.GetInstance() != null)
		{
			PauseScreen.GetInstance().GamePauseDelegate += new Action(this.GamePause);
			PauseScreen.GetInstance().GameUnPausedDelegate += new Action(this.GameUnpause);
			this._gameStatusSubscribed = true;
		}
	}

	public void InitiateOptions()
	{
		this.saveOptions.UpdateLanguage();
		this.saveOptions.ApplyVideoSettings(false);
		this.saveOptions.ApplyAudioSettings();
		// Binding version 2 means stored maps are valid and are applied per player, with the
		// system player getting its own keyboard map. Any other version loads the default keyboard
		// and mouse maps and marks the options as version 2, so they are written as valid on the
		// next save.
		if (this.saveOptions.bindingVersion == 2)
		{
			foreach (Player current in ReInput.players.Players)
			{
				if (this.saveOptions.keyboardXML != string.Empty && this.saveOptions.keyboardXML != string.Empty)
				{
					current.controllers.maps.AddMapFromXml(ControllerType.Keyboard, 0, this.saveOptions.keyboardXML);
				}
				if (this.saveOptions.mouseXML != string.Empty && this.saveOptions.mouseXML != string.Empty)
				{
					current.controllers.maps.AddMapFromXml(ControllerType.Mouse, 0, this.saveOptions.mouseXML);
				}
				if (this.saveOptions.joystickXML != string.Empty && this.saveOptions.joystickXML != string.Empty)
				{
					foreach (Joystick current2 in current.controllers.Joysticks)
					{
						current.controllers.maps.AddMapFromXml(ControllerType.Joystick, current2.id, this.saveOptions.joystickXML);
					}
				}
			}
			if (this.saveOptions.systemKeyboardXML != string.Empty && this.saveOptions.systemKeyboardXML != string.Empty)
			{
				Player systemPlayer = ReInput.players.GetSystemPlayer();
				systemPlayer.controllers.maps.AddMapFromXml(ControllerType.Keyboard, 0, this.saveOptions.systemKeyboardXML);
			}
		}
		else
		{
			this.saveOptions.bindingVersion = 2;
			foreach (Player current3 in ReInput.players.Players)
			{
				current3.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
				current3.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
				foreach (Joystick current4 in current3.controllers.Joysticks)
				{
					current3.controllers.maps.AddMapFromXml(ControllerType.Joystick, current4.id, this.saveOptions.joystickXML);
				}
			}
		}
		this._optionIniated = true;
	}

	private void GamePause()
	{
		// Example: unpaused at 100 s and paused at 160 s adds 60 s to the current slot's
		// gameplayTime.
		if (this._lastPausedTime > 0f)
		{
			this.currentSaveGame.gameplayTime += Time.time - this._lastPausedTime;
		}
	}

	private void GameUnpause()
	{
		this._lastPausedTime = Time.time;
	}
}
