/*
 * Builds the persistent boot-scene world that LevelLoader expects and tests the scene-loading
 * components against it: async and additive loads, the white-transition load that places the
 * player, transition triggers that lead to entry points, the region restart that refills the
 * player, delayed scene changes, and the startup load that waits for the saves. LoaderWorld
 * creates objects inactive where their fields must be set first and marks those that must outlive
 * a level change with DontDestroyOnLoad. It registers level builders by name, and the engine
 * loop's SceneBuilder runs the matching builder when a scene of that name loads, and does nothing
 * for unregistered names.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// The persistent objects a boot scene holds for LevelLoader: the player (body, pawn, behaviours,
/// sound), the exploration camera under its controller, the currency manager, the map, and the
/// loader with its white screen and fade-in/out transitions. Levels are built by name when loaded.
public class LoaderWorld
{
	/// <summary>
	/// Exposed so tests can move the player, check the white screen and subscribe to the loader.
	/// </summary>
	public readonly GameObject Player, WhiteScreen;
	public readonly LevelLoader Loader;
	/// <summary>
	/// Level builders keyed by scene name; AddLevel with a name already present replaces that
	/// builder.
	/// </summary>
	readonly Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();

	public LoaderWorld()
	{
		// Tagged and layered as the player so the loader and level code can find it, and kept
		// across loads.
		Player = Kept(new GameObject("Player") { tag = "Player", layer = (int)LayerType.PLAYER });
		Player.AddComponent<Rigidbody2D>().gravityScale = 0f;
		Player.AddComponent<MeshRenderer>();
		Player.AddComponent<Pawn>();
		Player.AddComponent<BehaviourManager>();
		Child("PlayerAudio", Player, true).AddComponent<AudioManager>();
		Kept(new GameObject("Currency")).AddComponent<CurrencyManager>();

		// Created inactive so the white screen and transitions are assigned before activation runs
		// the loader's setup.
		GameObject loader = EngineTest.Inactive("LevelLoader");
		WhiteScreen = Child("WhiteScreen", loader, false);
		Loader = loader.AddComponent<LevelLoader>();
		Loader._whiteScreen = WhiteScreen;
		Loader._whiteTransitionIn = Fade("WhiteIn", loader);
		Loader._whiteTransitionOut = Fade("WhiteOut", loader);
		loader.SetActive(true);

		// The rig stays inactive until its tagged camera exists under it.
		GameObject rig = Kept(EngineTest.Inactive("CameraRig"));
		GameObject cam = Child("MainCamera", rig, true);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<tk2dCamera>();
		rig.AddComponent<CameraContoller>();
		rig.SetActive(true);

		// The map registers itself as the game's map in Awake; drawing it is another job's.
		GameObject map = Kept(EngineTest.Inactive("Map"));
		GameObject mapCam = Child("MapCamera", map, true);
		mapCam.AddComponent<Camera>();
		// The follower is disabled, and the section map is disabled only after activation, so its
		// Awake runs but neither component updates.
		mapCam.AddComponent<FollowObjectMovement>().enabled = false;
		SectionMap sectionMap = map.AddComponent<SectionMap>();
		sectionMap._mapCamera = mapCam.AddComponent<tk2dCamera>();
		map.SetActive(true);
		sectionMap.enabled = false;

		// Names with no builder, such as StartMenu or Credits, load as empty scenes.
		EngineLoop.SceneBuilder = scene => { System.Action build; if (levels.TryGetValue(scene.name, out build)) build(); };
	}

	/// A level with its start point, and optionally a transition trigger at triggerAt leading to
	/// next's entry point named entryName; the level holds that entry point itself too (at entryAt,
	/// facing left) for arrivals.
	public void AddLevel(string level, Vector3 start, Vector2? triggerAt = null, string next = null, string entryName = null, Vector3 entryAt = default(Vector3))
	{
		// Each load runs the builder again, creating fresh objects in the newly loaded scene.
		levels[level] = () =>
		{
			GameObject go = new GameObject(level);
			LevelSettings settings = go.AddComponent<LevelSettings>();
			settings._startPoint = Child("Start", go, true);
			settings._startPoint.transform.position = start;
			if (triggerAt == null) return;
			GameObject trigger = Child("Exit", go, true);
			trigger.transform.position = triggerAt.Value;
			// A 2 by 2 box around the trigger point, which the player's collider enters to start
			// the transition.
			trigger.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
			GameObject entry = Child("Entry", go, true);
			entry.transform.position = entryAt;
			// The negative x scale faces the entry left, which the trigger test reads back as the
			// player's last direction.
			entry.transform.localScale = new Vector3(-1f, 1f, 1f);
			// The trigger test gives both levels a define named FromR0. It expects a player
			// leaving R0 to land on R1's FromR0 entry at (30, 4), not on R0's own entry at (99,
			// 99).
			settings._transitionDefines.Add(new LevelSettings.LevelTransitionDefine { transitionScene = next, transitionName = entryName, transitionTrigger = trigger.GetComponent<Collider2D>(), transitionStartPoint = entry.transform });
		};
	}

	/// The managers a restart refills: healing items, gun ammo, buffs (they read the player's input).
	public void AddRestoreManagers()
	{
		// The input manager is not kept across loads.
		new GameObject("RewiredInputManager").AddComponent<Rewired.InputManager>();
		// Kept so the refilled values survive the level change the restart makes.
		GameObject managers = Kept(new GameObject("PlayerManagers"));
		managers.AddComponent<HealingManager>();
		managers.AddComponent<GunManager>();
		managers.AddComponent<BuffManager>();
	}

	static GameObject Kept(GameObject go) { Object.DontDestroyOnLoad(go); return go; }

	/// <summary>
	/// Each white transition is a 0.2-second SequenceDelay, created inactive for the loader to run.
	/// </summary>
	static SequenceDelay Fade(string name, GameObject parent)
	{
		SequenceDelay fade = Child(name, parent, false).AddComponent<SequenceDelay>();
		fade._sequenceDelay = 0.2f;
		return fade;
	}

	/// <summary>
	/// parent must not be null, and activity is set before parenting.
	/// </summary>
	static GameObject Child(string name, GameObject parent, bool active)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		go.transform.parent = parent.transform;
		return go;
	}
}

public class BootTests : FreshGameTest
{
	[Fact]
	public void LoadLevelAsyncLoadsTheSceneAndEnablesItsObjectsWhenDone()
	{
		GameObject hidden = Inactive("ShownWhenLoaded");
		Part<LoadLevelAsync>(l => { l._levelToLoad = "Level1"; l._enableWhenDone = new[] { hidden }; });
		// One frame is not enough to finish the load; after 30 more, Level1 is loaded and the
		// hidden object is switched on.
		Run(1);
		Assert.False(hidden.activeSelf);
		Run(30);
		Assert.True(SceneManager.GetSceneByName("Level1").isLoaded);
		Assert.True(hidden.activeSelf);
	}

	[Fact]
	public void LoadLevelGoesThroughTheWhiteTransitionAndPlacesThePlayerInTheNewLevel()
	{
		LoaderWorld world = new LoaderWorld();
		world.AddLevel("R0_Prototype", new Vector3(5f, 7f, 0f));
		int ready = 0;
		world.Loader.LevelReady += () => ready++;
		// Set before the load; a finished load is expected to clear it.
		GameUtil.AddTempFlag(GameFlag.TEMP_DISABLE_UI);
		Run(2);
		Part<LoadLevel>(l => l._levelToLoad = "R0_Prototype");
		// Three frames in, the white screen is up and input is off while the load runs.
		Run(3);
		Assert.True(world.WhiteScreen.activeSelf);
		Assert.False(GameUtil.Input.enabled);

		Run(120);
		Assert.False(SceneManager.GetSceneByName("Startup").isLoaded);
		Assert.Equal("R0_Prototype", world.Loader.CurrentLevel.levelName);
		Assert.Equal(new Vector3(5f, 7f, 0f), world.Player.transform.position);
		Assert.Equal(1, ready);
		Assert.False(world.WhiteScreen.activeSelf);
		Assert.True(GameUtil.Input.enabled);
		Assert.False(GameUtil.HasTempFlag(GameFlag.TEMP_DISABLE_UI));
		// A finished load is expected to have written the save file under the test's persistent
		// path.
		Assert.True(File.Exists(Path.Combine(PersistentPath, "SAVE_GAME.sav")));
		AssertNoException();
	}

	[Fact]
	public void ATransitionTriggerLeadsToTheNamedEntryPointAndALoadAskedDuringTheFadeInIsIgnored()
	{
		LoaderWorld world = new LoaderWorld();
		world.AddLevel("R0_Prototype", Vector3.zero, new Vector2(10f, 0f), "R1_Prototype", "FromR0", new Vector3(99f, 99f, 0f));
		world.AddLevel("R1_Prototype", Vector3.one, new Vector2(-50f, 0f), "R0_Prototype", "FromR0", new Vector3(30f, 4f, 0f));
		world.Player.AddComponent<BoxCollider2D>();
		// The first load puts the player on R0's start point at the origin.
		world.Loader.CleanLoadLevel("R0_Prototype");
		Run(120);
		Assert.Equal(Vector3.zero, world.Player.transform.position);

		// Moving the body onto R0's trigger at (10, 0) starts the transition to R1.
		world.Player.GetComponent<Rigidbody2D>().position = new Vector2(10f, 0f);
		Run(3);
		Assert.True(world.WhiteScreen.activeSelf);
		// This load is asked for during the fade-in and is expected to be ignored, so StartMenu
		// never loads.
		world.Loader.CleanLoadLevel("StartMenu");
		Run(120);
		Assert.Equal("R1_Prototype", world.Loader.CurrentLevel.levelName);
		Assert.False(SceneManager.GetSceneByName("StartMenu").isLoaded);
		Assert.Equal(new Vector3(30f, 4f, 0f), world.Player.transform.position);
		Assert.Equal(Vector2.left, world.Player.GetComponent<BehaviourManager>().lastActiveDirection);
		AssertNoException();
	}

	[Fact]
	public void LoadingSequenceRestartsTheRegionPrototypeWithThePlayerRestored()
	{
		LoaderWorld world = new LoaderWorld();
		world.AddRestoreManagers();
		world.AddLevel("R1_P3", new Vector3(2f, 2f, 0f));
		world.AddLevel("R1_Prototype", new Vector3(8f, 8f, 0f));
		world.Loader.CleanLoadLevel("R1_P3");
		Run(120);
		Pawn pawn = world.Player.GetComponent<Pawn>();
		// Health and ammo are drained so the restart's refill can be seen.
		pawn.health = 10f;
		GameUtil.GunManager.ammo = 0;

		LoadingSequence sequence = Part<LoadingSequence>(l => l._loadDelay = 0.5f);
		// After 20 frames the level has not changed yet; 150 frames later it is R1_Prototype, with
		// the player on its start point and refilled.
		Run(20);
		Assert.Equal("R1_P3", world.Loader.CurrentLevel.levelName);
		Run(150);
		Assert.Equal("R1_Prototype", world.Loader.CurrentLevel.levelName);
		Assert.Equal(new Vector3(8f, 8f, 0f), world.Player.transform.position);
		Assert.Equal(pawn.maxHealth, pawn.health);
		Assert.Equal(GameUtil.GunManager.maxAmmo, GameUtil.GunManager.ammo);
		// The sequence is expected to switch its own object off once done.
		Assert.False(sequence.gameObject.activeSelf);
		AssertNoException();
	}

	[Fact]
	public void SceneChangersLoadTheirSceneOnlyOnceTheirDelayIsOver()
	{
		List<string> loads = new List<string>();
		// Records each loaded scene as name:mode, for example "Credits:Single".
		SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name + ":" + mode);
		Part<ChangeScene>(c => { c._levelToLoad = "Credits"; c._loadDelay = 0.5f; });
		// Twenty frames fall short of the half-second delay, and twenty more pass it.
		Run(20);
		Assert.Empty(loads);
		Run(20);
		Assert.Equal(new[] { "Credits:Single" }, loads);

		DelayedLoadLevel delayed = Part<DelayedLoadLevel>(d => { d._delay = 0.5f; d._levelName = "StartMenu"; });
		Run(20);
		Assert.Single(loads);
		Run(20);
		// DelayedLoadLevel is expected to load EmptyScene first and then StartMenu, both as Single
		// loads.
		Assert.Equal(new[] { "Credits:Single", "EmptyScene:Single", "StartMenu:Single" }, loads);
		// This uses Unity's null check, because the component is expected to be destroyed after
		// loading.
		Assert.True(delayed == null);

		Part<LoadLevelAdditive>(l => l._levelToLoad = "Overlay");
		// LoadLevelAdditive turns input off at once and is expected to turn it back on once
		// Overlay is loaded next to StartMenu.
		Assert.False(GameUtil.Input.enabled);
		Run(3);
		Assert.True(SceneManager.GetSceneByName("StartMenu").isLoaded);
		Assert.True(SceneManager.GetSceneByName("Overlay").isLoaded);
		Assert.True(GameUtil.Input.enabled);
		AssertNoException();
	}

	[Fact]
	public void ComplexLoadOnStartShowsItsObjectOnceTheSavesAndOptionsAreLoadedAndItsDelayIsOver()
	{
		// The flag is saved to disk and the saves restarted, so it has to be read back from the
		// file.
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Saves.SaveAllGameFiles();
		RestartSaves();
		GameObject menu = Inactive("MainMenu");
		Part<ComplexLoadOnStart>(c => { c._enableWhenLoadingDone = menu; c._enablingDelay = 1f; });
		Assert.True(Saves.isSaveGameReady);
		Assert.True(Saves.currentSaveGame.HasFlag(GameFlag.INTRO_DONE));
		// After 50 frames the one-second delay has not passed; after 70 it has, and the menu is
		// on.
		Run(50);
		Assert.False(menu.activeSelf);
		Run(20);
		Assert.True(menu.activeSelf);
		AssertNoException();
	}
}
