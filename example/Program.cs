// The program's start: the engine stand-in loads the first scene, filled here with the game's own
// components, and runs it for the number of frames given (default 600). The game's log is printed
// by the stand-in's Debug.
using System;
using System.IO;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program
{
	static void Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
		string data = FindData();
		// Saves, prefs and the game's output.txt go next to data/, in .persistent/.
		Application.SetPaths(data, Path.Combine(data, "..", ".persistent"));

		EngineLoop.SceneBuilder = scene => { if (scene.name == "Startup") BuildFirstScene(); };
		EngineLoop.RunFrames(frames);

		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		Console.WriteLine("After " + Time.frameCount + " frames: scene " + SceneManager.GetActiveScene().name
			+ ", selected " + (selected != null ? selected.name : "nothing"));
	}

	// The first scene's objects, as the scene would hold them.
	static void BuildFirstScene()
	{
		New("Rewired Input Manager", "RewiredInputManager").AddComponent<InputManager>();

		AudioMixer mixer = new AudioMixer();
		GameStartup startup = New("GameStartup").AddComponent<GameStartup>();
		startup._audioMusic = mixer.AddGroup("Music");
		startup._audioSFX = mixer.AddGroup("SFX");
		startup._audioSubtitle = mixer.AddGroup("Subtitle");
		startup._audioAmbience = mixer.AddGroup("Ambience");

		New("PlatformManager").AddComponent<PlatformManager>();
		New("LoadSaves").AddComponent<ComplexLoadOnStart>();
		New("ControllersManager").AddComponent<ControllersManager>();
		New("MusicManager", "MusicManager").AddComponent<MusicManager>();

		GameObject camera = New("Main Camera", "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<tk2dCamera>();

		GameObject player = New("Player", "Player");
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<PhysicsManager>();
		player.AddComponent<Pawn>()._pawnType = PawnType.PAWN_PLAYER;

		LevelLoader loader = New("LevelLoader").AddComponent<LevelLoader>();
		loader._whiteScreen = New("WhiteScreen", null, loader.transform, false);
		loader._whiteTransitionIn = New("WhiteTransitionIn", null, loader.transform, false).AddComponent<FadeEverything>();
		loader._whiteTransitionOut = New("WhiteTransitionOut", null, loader.transform, false).AddComponent<FadeEverything>();

		GameObject eventSystem = New("EventSystem");
		EventSystem events = eventSystem.AddComponent<EventSystem>();
		RewiredStandaloneInputModule inputModule = eventSystem.AddComponent<RewiredStandaloneInputModule>();

		PauseScreen pause = New("PauseScreen").AddComponent<PauseScreen>();
		pause._inputModule = inputModule;
		New("Sounds", null, pause.transform).AddComponent<AudioManager>();
		pause._screen = New("Screen", null, pause.transform, false);
		pause._screen.AddComponent<Canvas>();
		pause._screen.AddComponent<BaseMenuSelector>();
		pause._firstScreen = pause._mainMenu = New("MainMenu", null, pause._screen.transform);
		GameObject newGame = New("NewGame", null, pause._mainMenu.transform);
		newGame.AddComponent<MenuButton>();
		newGame.AddComponent<NewGameMenuAction>();
		events.firstSelectedGameObject = newGame;
		pause._pauseMenu = New("PauseMenu", null, pause._screen.transform, false);
		pause._credits = New("Credits", null, pause._screen.transform, false);
		pause._consoleSetup = New("ConsoleSetup", null, pause.transform);

		New("SplashScreen").AddComponent<SplashScreen>()._eventSystem = events;
		New("MainMenuController").AddComponent<MainMenuController>();
	}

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
		foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
		{
			for (string dir = Path.GetFullPath(start); dir != null; dir = Path.GetDirectoryName(dir))
			{
				if (Directory.Exists(Path.Combine(dir, "data", "StreamingAssets"))) return Path.Combine(dir, "data");
			}
		}
		throw new DirectoryNotFoundException("data/ (the game's data folder) was not found.");
	}
}
