using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Engine test that also starts the game's own static singletons afresh (they outlive EngineLoop.Reset)
/// and keeps the game's log lines.
public abstract class FreshGameTest : EngineTest
{
	protected readonly List<string> Log = new List<string>();

	protected FreshGameTest()
	{
		SetStatic(typeof(SaveManager), "_instance", null);
		SetStatic(typeof(PlatformManager), "s_EverInialized", false);
		GameUtil._playerInput = null;
		GameUtil.CurrencyManager = null;
		GameUtil.GameMap = null;
		GameUtil.audioMusic = null;
		EngineLoop.SceneBuilder = null;
		Application.logMessageReceived += (text, stack, type) => Log.Add(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stack : ""));
	}

	public override void Dispose()
	{
		EngineLoop.SceneBuilder = null;
		base.Dispose();
	}

	protected static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	protected void AssertNoException()
	{
		Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
	}

	protected static SaveManager Saves { get { return SaveManager.GetInstance(); } }

	protected static GameObject Inactive(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		return go;
	}
}

public class SaveTests : FreshGameTest
{
	const SaveManager.SaveGameIndex Slot1 = SaveManager.SaveGameIndex.SAVE_1;
	const SaveManager.SaveGameIndex Slot2 = SaveManager.SaveGameIndex.SAVE_2;
	const SaveManager.SaveGameIndex Slot3 = SaveManager.SaveGameIndex.SAVE_3;

	static void RestartGame() { SetStatic(typeof(SaveManager), "_instance", null); }

	static TMPro.TextMeshProUGUI SaveInfo(SaveManager.SaveGameIndex slot, UpdateTextWithSaveInfos.InfoType type)
	{
		GameObject go = Inactive("Info" + slot + type);
		TMPro.TextMeshProUGUI text = go.AddComponent<TMPro.TextMeshProUGUI>();
		UpdateTextWithSaveInfos info = go.AddComponent<UpdateTextWithSaveInfos>();
		info._saveGame = slot;
		info._infoType = type;
		go.SetActive(true);
		return text;
	}

	[Fact]
	public void ANewGameSavedToASlotLoadsBackWithItsFlagsDifficultyAndCurrency()
	{
		new GameObject("Currency").AddComponent<CurrencyManager>();
		Saves.LoadGameFile(Slot2);
		Saves.currentSaveGame.Clean();
		Saves.currentSaveGame.ChangeDifficulty(Difficulty.HARD);
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		GameUtil.AddTempFlag(GameFlag.TEMP_DISABLE_UI);
		GameUtil.CurrencyManager.normalShards = 40;
		GameUtil.CurrencyManager.normalShards = 25;
		Saves.SaveGameAs(Slot2);

		RestartGame();
		Saves.LoadAllGameFiles();
		Saves.LoadGameFile(Slot2);
		SaveGame slot = Saves.currentSaveGame;
		Assert.True(slot.HasFlag(GameFlag.INTRO_DONE));
		Assert.False(slot.HasFlag(GameFlag.TEMP_DISABLE_UI, true));
		Assert.Equal(Difficulty.HARD, slot.difficulty);
		Assert.Equal(25, GameUtil.CurrencyManager.normalShards);
		Assert.Equal(40, slot.totalShardsGathered);
		Assert.True(Saves.GetSaveGame(Slot1).IsEmpty());
		Assert.Equal("Difficulty: <color=red>Hard</color>", SaveInfo(Slot2, UpdateTextWithSaveInfos.InfoType.DIFFICULTY).text);
	}

	[Fact]
	public void TheOtherSaveFileTakesOverWhenTheNewestIsUnreadable()
	{
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Saves.SaveAllGameFiles();
		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Saves.SaveAllGameFiles();
		string regular = Path.Combine(PersistentPath, "SAVE_GAME.sav");
		string backup = Path.Combine(PersistentPath, "SAVE_GAME_BACKUP.sav");
		File.SetLastWriteTime(regular, DateTime.Now.AddMinutes(-1));

		RestartGame();
		Saves.LoadAllGameFiles();
		Assert.True(Saves.currentSaveGame.HasFlag(GameFlag.ABILITY_GUN));

		File.WriteAllText(backup, "not a save");
		RestartGame();
		Saves.LoadAllGameFiles();
		Assert.True(Saves.isSaveGameReady);
		Assert.True(Saves.currentSaveGame.HasFlag(GameFlag.INTRO_DONE));
		Assert.False(Saves.currentSaveGame.HasFlag(GameFlag.ABILITY_GUN));

		File.WriteAllText(regular, "not a save either");
		RestartGame();
		Saves.LoadAllGameFiles();
		Assert.True(Saves.isSaveGameReady);
		Assert.True(Saves.currentSaveGame.IsEmpty());
	}

	[Fact]
	public void FlagListenersAreToldOfSetAndClearedFlagsOfTheirSlotAndKeepListeningAcrossLoads()
	{
		GameObject current = Inactive("ShownWithGun");
		GameObject watcher = Inactive("CurrentSlotWatcher");
		FlagEnable flagEnable = watcher.AddComponent<FlagEnable>();
		flagEnable._doCheckOnEachFlagChange = true;
		flagEnable._requiredComplete.Add(GameFlag.ABILITY_GUN);
		flagEnable._enableObjects.Add(current);
		watcher.SetActive(true);

		GameObject third = Inactive("ShownWhenSlot3Started");
		GameObject slotWatcher = Inactive("Slot3Watcher");
		FlagEnableForSpecificSaveGame specific = slotWatcher.AddComponent<FlagEnableForSpecificSaveGame>();
		specific._saveIndex = Slot3;
		specific._doCheckOnEachFlagChange = true;
		specific._requiredComplete.Add(GameFlag.INTRO_DONE);
		specific._enableObjects.Add(third);
		slotWatcher.SetActive(true);

		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Assert.False(third.activeSelf);
		Saves.GetSaveGame(Slot3).AddFlag(GameFlag.INTRO_DONE);
		Assert.True(third.activeSelf);
		Saves.GetSaveGame(Slot3).RemoveFlag(GameFlag.INTRO_DONE);
		Assert.False(third.activeSelf);

		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Assert.True(current.activeSelf);
		Saves.SaveAllGameFiles();
		Saves.LoadAllGameFiles();
		Saves.currentSaveGame.RemoveFlag(GameFlag.ABILITY_GUN);
		Assert.False(current.activeSelf);
		Saves.LoadGameFile(Slot2);
		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Assert.True(current.activeSelf);
		Saves.currentSaveGame.Clean();
		Assert.False(current.activeSelf);
	}

	[Fact]
	public void ErasingASlotLeavesItEmptyOnDiskAndKeepsTheOthers()
	{
		Saves.GetSaveGame(Slot1).AddFlag(GameFlag.INTRO_DONE);
		Saves.GetSaveGame(Slot1).gameplayTime = 3725f;
		Saves.GetSaveGame(Slot2).AddFlag(GameFlag.INTRO_DONE);
		Saves.GetSaveGame(Slot2).ChangeDifficulty(Difficulty.INSANE);
		Saves.GetSaveGame(Slot2).gameplayTime = 60f;
		Saves.SaveAllGameFiles();
		GameObject erase = Inactive("Erase");
		erase.AddComponent<EraseSaveGameMenuAction>()._saveIndex = Slot2;
		erase.SetActive(true);
		erase.GetComponent<EraseSaveGameMenuAction>().Activate();

		RestartGame();
		Saves.LoadAllGameFiles();
		Assert.True(Saves.GetSaveGame(Slot2).IsEmpty());
		Assert.Equal(Difficulty.NORMAL, Saves.GetSaveGame(Slot2).difficulty);
		Assert.Equal("00:00:00", SaveInfo(Slot2, UpdateTextWithSaveInfos.InfoType.GAMEPLAY_TIME).text);
		Assert.Equal("01:02:05", SaveInfo(Slot1, UpdateTextWithSaveInfos.InfoType.GAMEPLAY_TIME).text);
	}

	[Fact]
	public void SavedOptionsComeBackAndApplyTheirVideoSoundAndLanguage()
	{
		new LoaderWorld();
		new GameObject("RewiredInputManager").AddComponent<Rewired.InputManager>();
		GameUtil.audioMusic = new UnityEngine.Audio.AudioMixer().AddGroup("Music");
		SaveOptions options = Saves.saveOptions;
		options.vsyncEnabled = false;
		options.useHalfSizeTexture = true;
		options.subtitleLanguage = SubtitleLanguage.FRENCH;
		options.musicVolume = 0.5f;
		options.ApplyAudioSettings();
		GameUtil.audioMusic.audioMixer.SetFloat("SFXVolume", SaveOptions.ConvertAudioFloatToVolume(0.25f));
		Saves.SaveOptionsFile();

		RestartGame();
		GameUtil.audioMusic = new UnityEngine.Audio.AudioMixer().AddGroup("Music");
		QualitySettings.vSyncCount = 1;
		QualitySettings.masterTextureLimit = 0;
		Saves.LoadOptionsFile();
		Saves.InitiateOptions();

		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		Assert.Equal("fr", SmartLocalization.LanguageManager.Instance.LoadedLanguage);
		float music, sfx;
		GameUtil.audioMusic.audioMixer.GetFloat("MusicVolume", out music);
		GameUtil.audioMusic.audioMixer.GetFloat("SFXVolume", out sfx);
		Assert.Equal(SaveOptions.ConvertAudioFloatToVolume(0.5f), music, 3);
		Assert.Equal(SaveOptions.ConvertAudioFloatToVolume(0.25f), sfx, 3);
		Assert.True(Saves.optionsInitiated);
		AssertNoException();
	}
}
