// The program's start: the engine stand-in loads the first scene, filled here with the game's own
// components, and runs it for the number of frames given (default 600). Each later argument KEY@FRAME
// presses a key (a KeyCode name) on the Rewired keyboard at that frame and releases it a few frames
// later. The game's log is printed by the stand-in's Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
	static void Main(string[] args)
	{
		// With no arguments the run is 600 frames; a first argument that is not a whole number
		// makes int.Parse throw before anything is built.
		int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
		var presses = new List<(KeyCode key, int frame)>();
		foreach (string press in args.Skip(1))
		{
			// An argument "X@30", X a KeyCode name, gives (X, 30); an argument without '@' leaves
			// one part so parts[1] throws, and a name that is no KeyCode member makes Enum.Parse
			// throw.
			string[] parts = press.Split('@');
			presses.Add((Enum.Parse<KeyCode>(parts[0]), int.Parse(parts[1])));
		}
		string data = FindData();
		// Saves, prefs and the game's output.txt go next to data/, in .persistent/.
		Application.SetPaths(data, Path.Combine(data, "..", ".persistent"));

		// Set before any frame runs, so scenes loaded during the frames are filled by BuildScene.
		EngineLoop.SceneBuilder = BuildScene;
		// Frames count from 1, so a press at frame 0 or below, or after the last frame, never
		// happens; the loop also ends early once the game asks to quit, so Time.frameCount can end
		// below frames.
		for (int frame = 1; frame <= frames && !EngineLoop.QuitRequested; frame++)
		{
			foreach (var press in presses)
			{
				// Keys change before the frame runs, so that frame already sees them. A press at
				// 30 is held on frames 30 to 34 and released as frame 35 begins; a second press of
				// the same key at 33 is cut short by that same release.
				if (frame == press.frame) ReInput.controllers.Keyboard.SetKey(press.key, true);
				if (frame == press.frame + 5) ReInput.controllers.Keyboard.SetKey(press.key, false);
			}
			EngineLoop.RunFrames(1);
		}

		// With zero frames there may be no current event system yet, hence the null check.
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		Console.WriteLine("After " + Time.frameCount + " frames: scene " + SceneManager.GetActiveScene().name
			+ ", selected " + (selected != null ? selected.name : "nothing")
			+ ", level " + (LevelLoader.GetInstance().CurrentLevel != null ? LevelLoader.GetInstance().CurrentLevel.levelName : "none")
			+ ", player at " + GameUtil.PlayerObject.transform.position);
	}

	// The scenes the start knows: the first scene, and the level a new game starts in (its start point).
	public static void BuildScene(Scene scene)
	{
		// The name must match exactly; any other scene gets nothing added.
		if (scene.name == "Startup") BuildFirstScene();
		if (scene.name == "Region2_2_Prototype") // NewGameMenuAction._defaultStartScene
		{
			// The ground is a 40 by 1 box at the level's origin, so its top is at y 0.5 and the
			// start point at y 1 sits half a unit above it.
			LevelSettings level = New("Level", "Level").AddComponent<LevelSettings>();
			level._startPoint = New("StartPoint", null, level.transform);
			level._startPoint.transform.position = new Vector3(4f, 1f, 0f);
			New("Ground", null, level.transform).AddComponent<BoxCollider2D>().size = new Vector2(40f, 1f);
		}
	}

	// The first scene's objects, as the scene would hold them. PersistentObject keeps the player, the
	// camera, the event system and the managers across scene changes.
	static void BuildFirstScene()
	{
		Persistent(New("Rewired Input Manager", "RewiredInputManager")).AddComponent<InputManager>();

		AudioMixer mixer = new AudioMixer();
		GameStartup startup = Persistent(New("GameStartup")).AddComponent<GameStartup>();
		startup._audioMusic = mixer.AddGroup("Music");
		startup._audioSFX = mixer.AddGroup("SFX");
		startup._audioSubtitle = mixer.AddGroup("Subtitle");
		startup._audioAmbience = mixer.AddGroup("Ambience");

		New("PlatformManager").AddComponent<PlatformManager>();
		New("LoadSaves").AddComponent<ComplexLoadOnStart>();
		Persistent(New("ControllersManager")).AddComponent<ControllersManager>();
		Persistent(New("MusicManager", "MusicManager")).AddComponent<MusicManager>();

		GameObject player = Persistent(New("Player", "Player"));
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<BoxCollider2D>();
		player.AddComponent<MeshRenderer>();
		player.AddComponent<PhysicsManager>();
		player.AddComponent<Pawn>()._pawnType = PawnType.PAWN_PLAYER;
		player.AddComponent<BehaviourManager>();
		New("PlayerSounds", null, player.transform).AddComponent<AudioManager>();

		GameObject managers = Persistent(New("PlayerManagers"));
		managers.AddComponent<CurrencyManager>();
		managers.AddComponent<HealingManager>();
		managers.AddComponent<GunManager>();
		managers.AddComponent<BuffManager>();

		// Built inactive so the loader's fields are set before its Awake and OnEnable run; Unity
		// calls those only when the object is activated below.
		LevelLoader loader = New("LevelLoader", null, null, false).AddComponent<LevelLoader>();
		loader._whiteScreen = New("WhiteScreen", null, loader.transform, false);
		loader._whiteTransitionIn = New("WhiteTransitionIn", null, loader.transform, false).AddComponent<FadeEverything>();
		loader._whiteTransitionOut = New("WhiteTransitionOut", null, loader.transform, false).AddComponent<FadeEverything>();
		loader.gameObject.SetActive(true);

		// The rig stays inactive while its camera child is added, so CameraContoller's Awake runs
		// only after that child exists.
		GameObject rig = Persistent(New("CameraRig", null, null, false));
		GameObject camera = New("Main Camera", "MainCamera", rig.transform);
		camera.AddComponent<Camera>();
		camera.AddComponent<tk2dCamera>();
		rig.AddComponent<CameraContoller>();
		rig.SetActive(true);

		// Same pattern: the map stays inactive until its camera and SectionMap's _mapCamera are
		// set.
		GameObject map = Persistent(New("Map", null, null, false));
		GameObject mapCamera = New("MapCamera", null, map.transform);
		mapCamera.AddComponent<Camera>();
		// The player's ObjectTarget is made here and is what the map camera follows.
		mapCamera.AddComponent<FollowObjectMovement>()._followObject = player.AddComponent<ObjectTarget>();
		map.AddComponent<SectionMap>()._mapCamera = mapCamera.AddComponent<tk2dCamera>();
		map.SetActive(true);

		GameObject eventSystem = Persistent(New("EventSystem"));
		EventSystem events = eventSystem.AddComponent<EventSystem>();
		RewiredStandaloneInputModule inputModule = eventSystem.AddComponent<RewiredStandaloneInputModule>();

		PauseScreen pause = New("PauseScreen").AddComponent<PauseScreen>();
		pause._inputModule = inputModule;
		New("Sounds", null, pause.transform).AddComponent<AudioManager>();
		// The screen starts hidden; under it only MainMenu is active, and the pause menu and
		// credits start inactive.
		pause._screen = New("Screen", null, pause.transform, false);
		pause._screen.AddComponent<Canvas>();
		pause._screen.AddComponent<BaseMenuSelector>();
		pause._firstScreen = pause._mainMenu = New("MainMenu", null, pause._screen.transform);
		GameObject newGame = New("NewGame", null, pause._mainMenu.transform);
		newGame.AddComponent<MenuButton>();
		newGame.AddComponent<NewGameMenuAction>();
		// The NewGame button is what the event system selects first.
		events.firstSelectedGameObject = newGame;
		pause._pauseMenu = New("PauseMenu", null, pause._screen.transform, false);
		pause._credits = New("Credits", null, pause._screen.transform, false);
		pause._consoleSetup = New("ConsoleSetup", null, pause.transform);

		New("SplashScreen").AddComponent<SplashScreen>()._eventSystem = events;
		New("MainMenuController").AddComponent<MainMenuController>();
	}

	/// <summary>
	/// Returns the same object so the call can be chained with AddComponent.
	/// </summary>
	static GameObject Persistent(GameObject go)
	{
		go.AddComponent<PersistentObject>();
		return go;
	}

	/// <summary>
	/// A null tag leaves the default, a null parent puts the object at the scene root, and false
	/// for worldPositionStays keeps the local position as set. Passing active as false lets callers
	/// set fields before the components wake.
	/// </summary>
	static GameObject New(string name, string tag = null, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	// data/ at the repository root, above the program or the current folder.
	static string FindData()
	{
		// The program's folder is tried before the current folder; each is walked up to the root,
		// where GetDirectoryName returns null. For a build in repo/example/bin, repo/example/bin,
		// repo/example and repo are checked, and repo/data is returned once
		// repo/data/StreamingAssets exists.
		foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
		{
			for (string dir = Path.GetFullPath(start); dir != null; dir = Path.GetDirectoryName(dir))
			{
				if (Directory.Exists(Path.Combine(dir, "data", "StreamingAssets"))) return Path.Combine(dir, "data");
			}
		}
		// Reached only when neither walk finds the folder, before any frame runs.
		throw new DirectoryNotFoundException("data/ (the game's data folder) was not found.");
	}
}
