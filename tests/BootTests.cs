using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// The persistent objects a boot scene holds for LevelLoader: the player (body, pawn, behaviours,
/// sound), the exploration camera under its controller, the currency manager, and the loader with
/// its white screen and fade-in/out transitions. Levels are built by name through the SceneBuilder.
public class LoaderWorld
{
	public GameObject Player;
	public LevelLoader Loader;
	public GameObject WhiteScreen;
	public readonly Dictionary<string, System.Action<Scene>> Levels = new Dictionary<string, System.Action<Scene>>();

	public LoaderWorld()
	{
		Player = new GameObject("Player") { tag = "Player" };
		Player.AddComponent<Rigidbody2D>().gravityScale = 0f;
		Player.AddComponent<MeshRenderer>();
		Player.AddComponent<Pawn>();
		Player.AddComponent<BehaviourManager>();
		new GameObject("PlayerAudio").AddComponent<AudioManager>().transform.parent = Player.transform;
		Object.DontDestroyOnLoad(Player);

		GameObject currency = new GameObject("Currency");
		currency.AddComponent<CurrencyManager>();
		Object.DontDestroyOnLoad(currency);

		GameObject loader = new GameObject("LevelLoader");
		loader.SetActive(false);
		WhiteScreen = Child("WhiteScreen", loader, false);
		Loader = loader.AddComponent<LevelLoader>();
		Loader._whiteScreen = WhiteScreen;
		Loader._whiteTransitionIn = Child("WhiteIn", loader, false).AddComponent<SequenceDelay>();
		Loader._whiteTransitionOut = Child("WhiteOut", loader, false).AddComponent<SequenceDelay>();
		((SequenceDelay)Loader._whiteTransitionIn)._sequenceDelay = 0.2f;
		((SequenceDelay)Loader._whiteTransitionOut)._sequenceDelay = 0.2f;
		loader.SetActive(true);

		GameObject rig = new GameObject("CameraRig");
		rig.SetActive(false);
		GameObject cam = Child("MainCamera", rig, true);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<tk2dCamera>();
		rig.AddComponent<CameraContoller>();
		rig.SetActive(true);
		Object.DontDestroyOnLoad(rig);

		GameObject map = new GameObject("Map");
		map.SetActive(false);
		GameObject mapCam = Child("MapCamera", map, true);
		mapCam.AddComponent<Camera>();
		mapCam.AddComponent<FollowObjectMovement>().enabled = false;
		SectionMap sectionMap = map.AddComponent<SectionMap>();
		sectionMap._mapCamera = mapCam.AddComponent<tk2dCamera>();
		map.SetActive(true);
		sectionMap.enabled = false; // registered as the game's map (Awake); drawing it is not needed here
		Object.DontDestroyOnLoad(map);

		EngineLoop.SceneBuilder = scene =>
		{
			System.Action<Scene> build;
			if (Levels.TryGetValue(scene.name, out build)) build(scene);
		};
	}

	/// A level whose LevelSettings has a start point at the given place.
	public void AddLevel(string name, Vector3 start)
	{
		Levels[name] = scene =>
		{
			GameObject level = new GameObject(name + "Settings");
			LevelSettings settings = level.AddComponent<LevelSettings>();
			settings._startPoint = Child("Start", level, true);
			settings._startPoint.transform.position = start;
		};
	}

	/// A level with a transition: its trigger at triggerAt leads to next's entry point named name;
	/// it also holds that entry point itself (at entryAt, facing left) for arrivals from elsewhere.
	public void AddLevelWithTransition(string level, Vector3 start, Vector2 triggerAt, string next, string name, Vector3 entryAt)
	{
		Levels[level] = scene =>
		{
			GameObject go = new GameObject(level + "Settings");
			LevelSettings settings = go.AddComponent<LevelSettings>();
			settings._startPoint = Child("Start", go, true);
			settings._startPoint.transform.position = start;
			GameObject trigger = Child("Exit", go, true);
			trigger.transform.position = triggerAt;
			trigger.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
			GameObject entry = Child("Entry", go, true);
			entry.transform.position = entryAt;
			entry.transform.localScale = new Vector3(-1f, 1f, 1f);
			settings._transitionDefines.Add(new LevelSettings.LevelTransitionDefine { transitionScene = next, transitionName = name, transitionTrigger = trigger.GetComponent<Collider2D>(), transitionStartPoint = entry.transform });
		};
	}

	/// The managers a restart refills: healing items, gun ammo, buffs (they read the player's input).
	public void AddRestoreManagers()
	{
		new GameObject("RewiredInputManager").AddComponent<Rewired.InputManager>();
		GameObject managers = new GameObject("PlayerManagers");
		managers.AddComponent<HealingManager>();
		managers.AddComponent<GunManager>();
		managers.AddComponent<BuffManager>();
		Object.DontDestroyOnLoad(managers);
	}

	public static GameObject Child(string name, GameObject parent, bool active)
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
		GameObject hidden = new GameObject("ShownWhenLoaded");
		hidden.SetActive(false);
		GameObject loader = new GameObject("Loader");
		loader.SetActive(false);
		LoadLevelAsync load = loader.AddComponent<LoadLevelAsync>();
		load._levelToLoad = "Level1";
		load._enableWhenDone = new[] { hidden };
		loader.SetActive(true);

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
		GameUtil.AddTempFlag(GameFlag.TEMP_DISABLE_UI);
		Run(2);

		GameObject go = Inactive("Door");
		LoadLevel load = go.AddComponent<LoadLevel>();
		load._levelToLoad = "R0_Prototype";
		go.SetActive(true);
		Run(3);
		Assert.True(world.WhiteScreen.activeSelf);
		Assert.False(GameUtil.Input.enabled);

		Run(120);
		Assert.True(SceneManager.GetSceneByName("R0_Prototype").isLoaded);
		Assert.False(SceneManager.GetSceneByName("Startup").isLoaded);
		Assert.Equal("R0_Prototype", world.Loader.CurrentLevel.levelName);
		Assert.Equal(new Vector3(5f, 7f, 0f), world.Player.transform.position);
		Assert.Equal(1, ready);
		Assert.True(world.Loader.isLevelReady);
		Assert.False(world.WhiteScreen.activeSelf);
		Assert.True(GameUtil.Input.enabled);
		Assert.False(GameUtil.HasTempFlag(GameFlag.TEMP_DISABLE_UI));
		Assert.True(File.Exists(Path.Combine(PersistentPath, "SAVE_GAME.sav")));
		AssertNoException();
	}

	[Fact]
	public void ATransitionTriggerLeadsToTheNamedEntryPointAndALoadAskedDuringTheFadeInIsIgnored()
	{
		LoaderWorld world = new LoaderWorld();
		world.AddLevelWithTransition("R0_Prototype", new Vector3(0f, 0f, 0f), new Vector2(10f, 0f), "R1_Prototype", "FromR0", new Vector3(99f, 99f, 0f));
		world.AddLevelWithTransition("R1_Prototype", new Vector3(1f, 1f, 0f), new Vector2(-50f, 0f), "R0_Prototype", "FromR0", new Vector3(30f, 4f, 0f));
		world.Player.AddComponent<BoxCollider2D>();
		world.Loader.CleanLoadLevel("R0_Prototype");
		Run(120);
		Assert.Equal(Vector3.zero, world.Player.transform.position);

		world.Player.GetComponent<Rigidbody2D>().position = new Vector2(10f, 0f);
		Run(3);
		Assert.True(world.WhiteScreen.activeSelf);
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
		pawn.health = 10f;
		GameUtil.GunManager.ammo = 0;

		GameObject go = Inactive("Death");
		go.AddComponent<LoadingSequence>()._loadDelay = 0.5f;
		go.SetActive(true);
		Run(20);
		Assert.Equal("R1_P3", world.Loader.CurrentLevel.levelName);
		Run(150);

		Assert.Equal("R1_Prototype", world.Loader.CurrentLevel.levelName);
		Assert.Equal(new Vector3(8f, 8f, 0f), world.Player.transform.position);
		Assert.Equal(pawn.maxHealth, pawn.health);
		Assert.Equal(GameUtil.GunManager.maxAmmo, GameUtil.GunManager.ammo);
		Assert.False(go.activeSelf);
		AssertNoException();
	}

	[Fact]
	public void SceneChangersLoadTheirSceneOnlyOnceTheirDelayIsOver()
	{
		List<string> loads = new List<string>();
		SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name + ":" + mode);
		GameObject changer = Inactive("ChangeScene");
		ChangeScene change = changer.AddComponent<ChangeScene>();
		change._levelToLoad = "Credits";
		change._loadDelay = 0.5f;
		changer.SetActive(true);
		Run(20);
		Assert.Empty(loads);
		Run(20);
		Assert.Equal(new[] { "Credits:Single" }, loads);

		GameObject delayed = Inactive("Delayed");
		DelayedLoadLevel delay = delayed.AddComponent<DelayedLoadLevel>();
		delay._delay = 0.5f;
		delay._levelName = "StartMenu";
		delayed.SetActive(true);
		Run(20);
		Assert.Single(loads);
		Run(20);
		Assert.Equal(new[] { "Credits:Single", "EmptyScene:Single", "StartMenu:Single" }, loads);
		Assert.True(delayed == null);

		GameObject adder = Inactive("Additive");
		adder.AddComponent<LoadLevelAdditive>()._levelToLoad = "Overlay";
		adder.SetActive(true);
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
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Saves.SaveAllGameFiles();
		SetStatic(typeof(SaveManager), "_instance", null);

		GameObject menu = Inactive("MainMenu");
		GameObject boot = Inactive("Boot");
		ComplexLoadOnStart load = boot.AddComponent<ComplexLoadOnStart>();
		load._enableWhenLoadingDone = menu;
		load._enablingDelay = 1f;
		boot.SetActive(true);
		Assert.True(Saves.isSaveGameReady);
		Assert.True(Saves.currentSaveGame.HasFlag(GameFlag.INTRO_DONE));
		Run(50);
		Assert.False(menu.activeSelf);
		Run(20);
		Assert.True(menu.activeSelf);
		AssertNoException();
	}
}
