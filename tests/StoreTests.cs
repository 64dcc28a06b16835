/*
 * Tests for the platform layer and the achievement and stat recorders. PlatformManager picks its
 * edition from a Platform.info file under StreamingAssets. With the shipped file it starts the
 * DRM-free backend; with no file or a refusing store it requests a quit and leaves its ready
 * object off. For the recorder tests, StartRecordingStore writes a DispatchProxy into the
 * manager's private backend field, so every achievement, stat and presence call is captured as a
 * string and the exact sequence can be asserted.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : FreshGameTest
{
	/// Stands for a store that keeps the achievements, stats and presence the game sends it (the
	/// DRM-free backend drops them all).
	public class RecordingStore : DispatchProxy
	{
		public readonly List<string> Sent = new List<string>();

		protected override object Invoke(MethodInfo method, object[] args)
		{
			// Only these three calls are recorded; any other interface call just returns a
			// default.
			if (method.Name == "AddAchievement" || method.Name == "UpdatePlatformStat" || method.Name == "UpdateRichPresence")
			{
				// Two-argument calls are written as name and value, with the float rounded to at
				// most two decimals, so 0.5f gives "ABILITIES 0.5" and 1f gives "ABILITIES 1".
				Sent.Add(args.Length == 2 ? args[0] + " " + ((float)args[1]).ToString("0.##") : args[0].ToString());
			}
			// Value-type results come back zeroed (false for a bool), and reference results come
			// back null.
			return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? System.Activator.CreateInstance(method.ReturnType) : null;
		}
	}

	static PlatformManager StartPlatform(GameObject enableWhenReady = null)
	{
		// The given object is turned on only once the platform is ready.
		return Part<PlatformManager>(p => p._enableWhenReady = enableWhenReady);
	}

	static List<string> StartRecordingStore()
	{
		IPlatformSpecifics store = DispatchProxy.Create<IPlatformSpecifics, RecordingStore>();
		// Replaces whichever backend the manager picked, so later calls reach the recorder.
		typeof(PlatformManager).GetField("m_platformSpecifics", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(StartPlatform(), store);
		// The proxy is a generated subclass of RecordingStore, so the cast goes through object.
		return ((RecordingStore)(object)store).Sent;
	}

	[Fact]
	public void TheDrmFreeEditionStartsFromTheShippedPlatformInfoAndServesAchievementsPresenceAndUser()
	{
		GameObject title = Inactive("Title");
		PlatformManager manager = StartPlatform(title);
		Assert.Equal("DRM_FREE", manager.pcPlatform);
		Assert.True(PlatformManager.Initialized);
		Assert.True(title.activeSelf);

		LoaderWorld world = new LoaderWorld();
		world.AddLevel("R0_Prototype", Vector3.zero);
		manager.gameObject.AddComponent<RichPresenceManager>();
		Part<FlagAchievement>(a => { a._achivementId = "ACH_START"; a._requiredComplete = new List<GameFlag> { GameFlag.INTRO_DONE, GameFlag.ABILITY_GUN }; });
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		// One of the two required flags is set, so nothing is logged yet.
		Assert.DoesNotContain("Achievement complete: ACH_START", Log);
		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Assert.Contains("Achievement complete: ACH_START", Log);
		Assert.Contains("Changing the presence text to InMenus", Log);

		int userChanges = 0;
		manager.UserStateChanged += () => userChanges++;
		manager.TryConnectUser();
		Assert.Equal(1, userChanges);
		Assert.True(manager.HasActiveUser());
		Assert.Equal("ThoraTheViking", manager.GetGamerTag());
		// The user connection raises UserStateChanged exactly once.
		Run(2);
		world.Loader.CleanLoadLevel("R0_Prototype");
		Run(120);
		Assert.Contains("Changing the presence text to InGame", Log);
		Assert.False(EngineLoop.QuitRequested);
		AssertNoException();
	}

	[Fact]
	public void WithoutPlatformInfoTheSteamEditionIsRefusedAndTheStoreServesNothing()
	{
		string data = Path.Combine(PersistentPath, "data");
		Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
		// A data path with an empty StreamingAssets folder means no Platform.info, so the manager
		// falls back to its default edition, which is refused.
		Application.SetPaths(data, PersistentPath);
		GameObject title = Inactive("Title");
		PlatformManager manager = StartPlatform(title);
		Assert.Equal("STEAM", manager.pcPlatform);
		Assert.False(PlatformManager.Initialized);
		Assert.True(EngineLoop.QuitRequested);
		Assert.False(title.activeSelf);

		Text build = new GameObject("Build").AddComponent<Text>();
		build.text = "v?";
		Part<BuildIdText>(b => b._text = build);
		new LoaderWorld();
		Part<RichPresenceManager>(p => { });
		EngineLoop.Step(0.02f);
		// BuildIdText clears its text when the platform is not initialized.
		Assert.Equal("", build.text);
		Assert.DoesNotContain(Log, line => line.StartsWith("Changing the presence"));
		Assert.False(manager.HasActiveUser());
		Assert.Equal("Eshe", manager.GetGamerTag());
	}

	[Fact]
	public void TheUplayAndOddishEditionsQuitWhenTheirStoreRefuses()
	{
		foreach (string edition in new[] { "UPLAY", "ODDISH" })
		{
			EngineLoop.Reset();
			// Clears the static flag left by the previous edition, so each start initializes
			// again.
			SetStatic(typeof(PlatformManager), "s_EverInialized", false);
			string data = Path.Combine(PersistentPath, edition);
			Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
			File.WriteAllText(Path.Combine(data, "StreamingAssets", "Platform.info"), edition);
			Application.SetPaths(data, PersistentPath);
			GameObject title = Inactive("Title");
			Assert.Equal(edition, StartPlatform(title).pcPlatform);
			Run(10);
			Assert.True(EngineLoop.QuitRequested, edition);
			Assert.False(title.activeSelf, edition);
		}
	}

	[Fact]
	public void FlagAchievementsReportProgressAndUnlockOnceTheirFlagsAreSet()
	{
		List<string> sent = StartRecordingStore();
		Saves.currentSaveGame.AddFlag(GameFlag.R1_SHORTCUT_1);
		Part<FlagAchievement>(a => { a._achivementId = "DONE_BEFORE"; a._statType = GameStatType.MINI_BOSSES; a._requiredComplete.Add(GameFlag.R1_SHORTCUT_1); });
		Part<FlagAchievement>(a => { a._achivementId = "ALL"; a._statType = GameStatType.ABILITIES; a._requiredComplete = new List<GameFlag> { GameFlag.INTRO_DONE, GameFlag.ABILITY_GUN }; });
		Part<FlagAchievement>(a => { a._achivementId = "ANY"; a._statType = GameStatType.RESIST; a._anyFlagIsComplete = true; a._requiredComplete = new List<GameFlag> { GameFlag.ABILITY_SHIELD, GameFlag.ABILITY_GUN }; });
		// A flag already set before the component wakes unlocks at once; with no flag set yet, ALL
		// and ANY send nothing.
		Assert.Equal(new[] { "DONE_BEFORE", "MINI_BOSSES 1" }, sent);

		sent.Clear();
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Saves.currentSaveGame.AddFlag(GameFlag.R1_SHORTCUT_2);
		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		// ALL reports 0.5 then 1 as its two flags arrive; R1_SHORTCUT_2 belongs to none of them;
		// ANY unlocks on its first flag and sends no stat.
		Assert.Equal(new[] { "ABILITIES 0.5", "ABILITIES 1", "ALL", "ANY" }, sent);
	}

	[Fact]
	public void CurrencyAchievementCountsEveryShardGatheredAndStopsOnceUnlocked()
	{
		List<string> sent = StartRecordingStore();
		CurrencyManager currency = new GameObject("Currency").AddComponent<CurrencyManager>();
		Part<CurrencyAchievement>(a => { a._achievementId = "RICH"; a._statType = GameStatType.CURRENCY_1; a._nbRequired = 50; });
		// Only increases count: 10 gives 0.2; the drop to 5 is ignored; 5 to 30 adds 25, for 35/50
		// = 0.7; 30 to 45 adds 15, reaching 50 and unlocking; 100 comes after unlocking and sends
		// nothing.
		foreach (int shards in new[] { 10, 5, 30, 45, 100 }) currency.normalShards = shards;
		Assert.Equal(new[] { "CURRENCY_1 0.2", "CURRENCY_1 0.7", "CURRENCY_1 1", "RICH" }, sent);
	}

	[Fact]
	public void PerkAchievementAndStatRecordersReportTheirProgress()
	{
		List<string> sent = StartRecordingStore();
		Part<RecordPlayerStatOnEnable>(r => r._statType = GameStatType.CORRUPTION);
		// The NONE stat type records nothing.
		Part<RecordPlayerStatOnEnable>(r => r._statType = GameStatType.NONE);
		Part<PerkAchievement>(a => { a._achievementId = "PERKS"; a._statType = GameStatType.PERKS; a._nbPerkActive = 2; });
		PerkData perks = Saves.currentSaveGame.perkData;
		perks.SetActivePerk(PerkType.PERK_MAGNET, 0);
		perks.SetActivePerk(PerkType.PERK_AMMO_PACK, 1);
		perks.SetActivePerk(PerkType.PERK_NONE, 1);
		// Two active perks out of two unlock PERKS; clearing a slot afterwards sends nothing.
		Assert.Equal(new[] { "CORRUPTION 0", "PERKS 0", "PERKS 0.5", "PERKS 1", "PERKS" }, sent);
	}
}
