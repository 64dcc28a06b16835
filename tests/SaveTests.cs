/*
 * Persistence tests: a base class clears GameUtil statics and records Unity's log, then each test
 * writes slots or options through SaveManager, drops its singleton with RestartSaves as a fresh
 * launch would, and reads the files back. The checks cover flags, difficulty and currency, which
 * of the regular or backup file is used when one is unreadable, flag listeners across loads,
 * erased slots, and options applied to QualitySettings, the audio mixer and localization. Part
 * builds each scene part inactive so its setup runs before activation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Engine test that also clears the game's managers read through GameUtil statics (they outlive
/// EngineLoop.Reset) and keeps the log.
public abstract class FreshGameTest : EngineTest
{
	/// <summary>
	/// Holds every logged message; exceptions get an "Exception: " prefix and their stack, which is
	/// how AssertNoException finds them.
	/// </summary>
	protected readonly List<string> Log = new List<string>();

	protected FreshGameTest()
	{
		// Run in the constructor, which xUnit calls once for each test, so no test sees managers
		// left in these statics by another.
		GameUtil.CurrencyManager = null;
		GameUtil.GameMap = null;
		GameUtil.audioMusic = null;
		// Each test instance adds its own handler to Unity's static log event.
		Application.logMessageReceived += (text, stack, type) => Log.Add(type == LogType.Exception ? "Exception: " + text + "\n" + stack : text);
	}

	protected static void SetStatic(Type type, string field, object value)
	{
		// Reaches a non-public static field by reflection; a wrong name makes GetField return null
		// and the SetValue call throw.
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	/// As when the game starts again: the next SaveManager.GetInstance() makes a new manager.
	protected static void RestartSaves() { SetStatic(typeof(SaveManager), "_instance", null); }

	/// <summary>
	/// Calls GetInstance on every use, so after RestartSaves the next use reaches the new manager.
	/// </summary>
	protected static SaveManager Saves { get { return SaveManager.GetInstance(); } }

	protected void AssertNoException() { Assert.DoesNotContain(Log, line => line.StartsWith("Exception")); }

	/// Adds the part to an inactive object (a new one by default), sets it up as a scene would, then
	/// activates the object.
	protected static T Part<T>(Action<T> setup, GameObject go = null) where T : Component
	{
		// A passed-in object is switched off first even if it was active, so setup always runs
		// before activation.
		go = go ?? new GameObject(typeof(T).Name);
		go.SetActive(false);
		T part = go.AddComponent<T>();
		setup(part);
		go.SetActive(true);
		return part;
	}
}

public class SaveTests : FreshGameTest
{
	const SaveManager.SaveGameIndex Slot1 = SaveManager.SaveGameIndex.SAVE_1, Slot2 = SaveManager.SaveGameIndex.SAVE_2, Slot3 = SaveManager.SaveGameIndex.SAVE_3;

	/// <summary>
	/// The text component is added first so the info part, once activated, writes into it; the
	/// string is read straight after activation inside this call.
	/// </summary>
	static string SaveInfo(SaveManager.SaveGameIndex slot, UpdateTextWithSaveInfos.InfoType type)
	{
		GameObject go = new GameObject("Info");
		TMPro.TextMeshProUGUI text = go.AddComponent<TMPro.TextMeshProUGUI>();
		Part<UpdateTextWithSaveInfos>(i => { i._saveGame = slot; i._infoType = type; }, go);
		return text.text;
	}

	[Fact]
	public void ANewGameSavedToASlotLoadsBackWithItsFlagsDifficultyAndCurrency()
	{
		// GameUtil.CurrencyManager is cleared by the constructor and read below, so this manager
		// is expected to fill it.
		new GameObject("Currency").AddComponent<CurrencyManager>();
		Saves.LoadGameFile(Slot2);
		Saves.currentSaveGame.Clean();
		Saves.currentSaveGame.ChangeDifficulty(Difficulty.HARD);
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		// A temporary flag is not meant to be saved; the reload checks it is gone.
		GameUtil.AddTempFlag(GameFlag.TEMP_DISABLE_UI);
		// Setting 40 then 25 leaves 25 shards, while the total gathered keeps the 40, as the
		// reload shows.
		GameUtil.CurrencyManager.normalShards = 40;
		GameUtil.CurrencyManager.normalShards = 25;
		Saves.SaveGameAs(Slot2);

		// Dropping the singleton forces the slots to be read back from disk rather than from
		// memory.
		RestartSaves();
		Saves.LoadAllGameFiles();
		Saves.LoadGameFile(Slot2);
		SaveGame slot = Saves.currentSaveGame;
		Assert.True(slot.HasFlag(GameFlag.INTRO_DONE));
		Assert.False(slot.HasFlag(GameFlag.TEMP_DISABLE_UI, true));
		Assert.Equal(Difficulty.HARD, slot.difficulty);
		Assert.Equal(25, GameUtil.CurrencyManager.normalShards);
		Assert.Equal(40, slot.totalShardsGathered);
		Assert.True(Saves.GetSaveGame(Slot1).IsEmpty());
		Assert.Equal("Difficulty: <color=red>Hard</color>", SaveInfo(Slot2, UpdateTextWithSaveInfos.InfoType.DIFFICULTY));
	}

	[Fact]
	public void TheOtherSaveFileTakesOverWhenTheNewestIsUnreadable()
	{
		// Two saves, the second adding ABILITY_GUN; the later checks show the regular file keeps
		// the first and the backup the second.
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Saves.SaveAllGameFiles();
		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Saves.SaveAllGameFiles();
		string regular = Path.Combine(PersistentPath, "SAVE_GAME.sav"), backup = Path.Combine(PersistentPath, "SAVE_GAME_BACKUP.sav");
		// Ageing the regular file makes the backup the newest by write time, so its ABILITY_GUN
		// flag is what loads.
		File.SetLastWriteTime(regular, DateTime.Now.AddMinutes(-1));
		RestartSaves();
		Saves.LoadAllGameFiles();
		Assert.True(Saves.currentSaveGame.HasFlag(GameFlag.ABILITY_GUN));

		// With the newest file unreadable, the older one loads: INTRO_DONE but not ABILITY_GUN.
		File.WriteAllText(backup, "not a save");
		RestartSaves();
		Saves.LoadAllGameFiles();
		Assert.True(Saves.currentSaveGame.HasFlag(GameFlag.INTRO_DONE));
		Assert.False(Saves.currentSaveGame.HasFlag(GameFlag.ABILITY_GUN));

		// With both files unreadable, the manager still reports ready and starts from an empty
		// save.
		File.WriteAllText(regular, "not a save either");
		RestartSaves();
		Saves.LoadAllGameFiles();
		Assert.True(Saves.isSaveGameReady);
		Assert.True(Saves.currentSaveGame.IsEmpty());
	}

	[Fact]
	public void FlagListenersAreToldOfSetAndClearedFlagsOfTheirSlotAndKeepListeningAcrossLoads()
	{
		GameObject gun = Inactive("ShownWithGun"), third = Inactive("ShownWhenSlot3Started");
		// This listener follows whatever slot is current; the next one watches slot 3 only.
		Part<FlagEnable>(f => { f._doCheckOnEachFlagChange = true; f._requiredComplete.Add(GameFlag.ABILITY_GUN); f._enableObjects.Add(gun); });
		Part<FlagEnableForSpecificSaveGame>(f => { f._saveIndex = Slot3; f._doCheckOnEachFlagChange = true; f._requiredComplete.Add(GameFlag.INTRO_DONE); f._enableObjects.Add(third); });
		// A flag set on the current slot must not move the slot-3 listener.
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Assert.False(third.activeSelf);
		Saves.GetSaveGame(Slot3).AddFlag(GameFlag.INTRO_DONE);
		Assert.True(third.activeSelf);
		Saves.GetSaveGame(Slot3).RemoveFlag(GameFlag.INTRO_DONE);
		Assert.False(third.activeSelf);

		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Assert.True(gun.activeSelf);
		// After a save and a full load the listener still reacts to the current slot.
		Saves.SaveAllGameFiles();
		Saves.LoadAllGameFiles();
		Saves.currentSaveGame.RemoveFlag(GameFlag.ABILITY_GUN);
		Assert.False(gun.activeSelf);
		// Switching to slot 2 keeps the listener working on the new current slot, and Clean clears
		// the flag and hides the object.
		Saves.LoadGameFile(Slot2);
		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Assert.True(gun.activeSelf);
		Saves.currentSaveGame.Clean();
		Assert.False(gun.activeSelf);
	}

	[Fact]
	public void ErasingASlotLeavesItEmptyOnDiskAndKeepsTheOthers()
	{
		// 3725 s is 1 h 2 min 5 s, shown as "01:02:05" below.
		Saves.GetSaveGame(Slot1).gameplayTime = 3725f;
		Saves.GetSaveGame(Slot2).AddFlag(GameFlag.INTRO_DONE);
		Saves.GetSaveGame(Slot2).ChangeDifficulty(Difficulty.INSANE);
		Saves.SaveAllGameFiles();
		// Erasing slot 2 through its menu action writes it empty to disk: difficulty back to
		// NORMAL and time "00:00:00", while slot 1 keeps its time.
		Part<EraseSaveGameMenuAction>(e => e._saveIndex = Slot2).Activate();

		RestartSaves();
		Saves.LoadAllGameFiles();
		Assert.True(Saves.GetSaveGame(Slot2).IsEmpty());
		Assert.Equal(Difficulty.NORMAL, Saves.GetSaveGame(Slot2).difficulty);
		Assert.Equal("00:00:00", SaveInfo(Slot2, UpdateTextWithSaveInfos.InfoType.GAMEPLAY_TIME));
		Assert.Equal("01:02:05", SaveInfo(Slot1, UpdateTextWithSaveInfos.InfoType.GAMEPLAY_TIME));
	}

	[Fact]
	public void SavedOptionsComeBackAndApplyTheirVideoSoundAndLanguage()
	{
		new LoaderWorld();
		new GameObject("RewiredInputManager").AddComponent<Rewired.InputManager>();
		// A fresh mixer with a Music group stands in as GameUtil.audioMusic so the volume calls
		// have somewhere to go.
		GameUtil.audioMusic = new UnityEngine.Audio.AudioMixer().AddGroup("Music");
		SaveOptions options = Saves.saveOptions;
		options.vsyncEnabled = false;
		options.useHalfSizeTexture = true;
		options.subtitleLanguage = SubtitleLanguage.FRENCH;
		options.musicVolume = 0.5f;
		options.ApplyAudioSettings();
		// SFX is set only on the mixer, not through the options object, yet it comes back after
		// restart.
		GameUtil.audioMusic.audioMixer.SetFloat("SFXVolume", SaveOptions.ConvertAudioFloatToVolume(0.25f));
		Saves.SaveOptionsFile();

		RestartSaves();
		// New mixer and changed quality settings, so the values checked below can only come from
		// the loaded file.
		GameUtil.audioMusic = new UnityEngine.Audio.AudioMixer().AddGroup("Music");
		QualitySettings.vSyncCount = 1;
		QualitySettings.masterTextureLimit = 0;
		Saves.LoadOptionsFile();
		// Options are loaded first and only then applied.
		Saves.InitiateOptions();
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		Assert.Equal("fr", SmartLocalization.LanguageManager.Instance.LoadedLanguage);
		float music, sfx;
		GameUtil.audioMusic.audioMixer.GetFloat("MusicVolume", out music);
		GameUtil.audioMusic.audioMixer.GetFloat("SFXVolume", out sfx);
		Assert.Equal(SaveOptions.ConvertAudioFloatToVolume(0.5f), music, 3);
		Assert.Equal(SaveOptions.ConvertAudioFloatToVolume(0.25f), sfx, 3);
		AssertNoException();
	}
}
