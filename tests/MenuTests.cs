using System;
using System.Linq;
using System.Reflection;
using Rewired;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// Builds what the menus need as the game's scenes hold it: Rewired, the UI camera, the level loader,
/// an event system with the Rewired UI module and the pause screen with its audio manager.
internal static class MenuScene
{
	/// Exceptions the engine caught and logged from the game's messages during the test.
	public static readonly System.Collections.Generic.List<string> Exceptions = new System.Collections.Generic.List<string>();

	/// The game's singletons outlive EngineLoop.Reset(): start each test from a fresh input, save
	/// manager (options and slots) and time scale.
	public static void ResetGameStatics()
	{
		Exceptions.Clear();
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Exceptions.Add(text + "\n" + stack); };
		GameUtil._playerInput = null;
		GameUtil.RemoveTimeModifiers(0f);
		GameUtil.audioMusic = null;
		AudioListener.pause = false;
		typeof(SaveManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// An inactive object (so fields can be set before Awake), under parent when given.
	public static GameObject New(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	public static GameObject Active(GameObject go) { go.SetActive(true); return go; }

	public static void StartInput()
	{
		GameObject rewired = New("Rewired Input Manager");
		rewired.tag = "RewiredInputManager";
		rewired.AddComponent<InputManager>();
		rewired.SetActive(true);
	}

	/// Holds the key for two frames (fed input is read from the next frame), then releases it.
	public static void Press(KeyCode key)
	{
		ReInput.controllers.Keyboard.SetKey(key, true);
		EngineLoop.RunFrames(2);
		ReInput.controllers.Keyboard.SetKey(key, false);
		EngineLoop.RunFrames(1);
	}
}

/// The pause screen and a menu canvas under it, with the scene objects the menus rely on.
internal class MenuRig
{
	public readonly PauseScreen Pause;
	public readonly AudioManager Audio;
	public readonly EventSystem Events;
	public readonly LevelLoader Loader;
	public readonly ChangeTextStyleMenuSelector Selector;
	public readonly GameObject Canvas;

	public MenuRig()
	{
		MenuScene.StartInput();
		GameObject cam = MenuScene.New("UI Camera");
		cam.tag = "UICamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<tk2dCamera>();
		cam.SetActive(true);

		GameObject loader = MenuScene.New("Level Loader");
		Loader = loader.AddComponent<LevelLoader>();
		Loader._whiteScreen = MenuScene.New("White", loader.transform);
		Loader._whiteTransitionIn = MenuScene.New("In", loader.transform).AddComponent<SequentiableBehaviour>();
		Loader._whiteTransitionOut = MenuScene.New("Out", loader.transform).AddComponent<SequentiableBehaviour>();
		loader.SetActive(true);

		GameObject events = MenuScene.New("EventSystem");
		Events = events.AddComponent<EventSystem>();
		events.AddComponent<RewiredStandaloneInputModule>();
		events.SetActive(true);

		GameObject pause = MenuScene.New("Pause Screen");
		Pause = pause.AddComponent<PauseScreen>();
		GameObject audio = MenuScene.New("Audio", pause.transform);
		Audio = audio.AddComponent<AudioManager>();
		Audio._canPlayWhilePaused = true;
		Audio._sounds = new[] { "SelectSound", "ActionSound", "BackSound" }
			.Select(n => new AudioManager.Sound { _name = n, _clips = new[] { new AudioClip { name = n } } }).ToArray();
		audio.SetActive(true);
		Pause._screen = MenuScene.New("Screen", pause.transform);
		Pause._pauseMenu = MenuScene.New("Pause Menu", Pause._screen.transform);
		Pause._mainMenu = MenuScene.New("Main Menu", pause.transform);
		Pause._credits = MenuScene.New("Credits", pause.transform);
		Pause._firstScreen = MenuScene.New("First Screen", pause.transform);
		Pause._consoleSetup = MenuScene.New("Console Setup", pause.transform);
		pause.SetActive(true);

		// The menus shown over the game: a canvas with its highlight under the pause overlay.
		Canvas = MenuScene.New("Menu Canvas", Pause._screen.transform);
		Canvas.AddComponent<Canvas>();
		GameObject selector = MenuScene.New("Selector", Canvas.transform);
		Selector = selector.AddComponent<ChangeTextStyleMenuSelector>();
		Selector._fontColor = Color.red;
		Selector._prefix = Selector._suffix = string.Empty;
		Selector._selectorImage = MenuScene.New("Selector Image", Canvas.transform).AddComponent<Image>();
		selector.SetActive(true);
		Canvas.SetActive(true);
		EngineLoop.RunFrames(1);
	}

	/// A menu entry as the menus hold them: a MenuButton with its actions and a TMP label.
	public static GameObject Entry(string name, Transform parent, params Type[] actions)
	{
		GameObject entry = MenuScene.New(name, parent);
		entry.AddComponent<MenuButton>();
		foreach (Type action in actions) entry.AddComponent(action);
		MenuScene.Active(MenuScene.New("Label", entry.transform)).AddComponent<TextMeshProUGUI>().text = name;
		return MenuScene.Active(entry);
	}

	public static string Label(GameObject entry) { return entry.GetComponentInChildren<TextMeshProUGUI>().text; }
}

public class MenuTests : EngineTest
{
	readonly PauseScreen _pause;
	readonly AudioManager _audio;
	readonly EventSystem _events;
	readonly LevelLoader _loader;
	readonly ChangeTextStyleMenuSelector _selector;
	readonly GameObject _canvas;

	public MenuTests()
	{
		MenuScene.ResetGameStatics();
		MenuRig rig = new MenuRig();
		_pause = rig.Pause;
		_audio = rig.Audio;
		_events = rig.Events;
		_loader = rig.Loader;
		_selector = rig.Selector;
		_canvas = rig.Canvas;
	}

	public override void Dispose()
	{
		string[] thrown = MenuScene.Exceptions.ToArray();
		base.Dispose();
		MenuScene.ResetGameStatics();
		Assert.True(thrown.Length == 0, string.Join("\n", thrown));
	}

	static GameObject Menu(string name, Transform parent) { return MenuScene.Active(MenuScene.New(name, parent)); }

	static GameObject Entry(string name, Transform parent, params Type[] actions) { return MenuRig.Entry(name, parent, actions); }

	static void LinkVertically(GameObject up, GameObject down)
	{
		Selectable a = up.GetComponent<Selectable>(), b = down.GetComponent<Selectable>();
		Navigation n = a.navigation; n.mode = Navigation.Mode.Explicit; n.selectOnDown = b; a.navigation = n;
		n = b.navigation; n.mode = Navigation.Mode.Explicit; n.selectOnUp = a; b.navigation = n;
	}

	static Color LabelColor(GameObject entry) { return entry.GetComponentInChildren<TextMeshProUGUI>().color; }

	int Played(string sound) { return _audio.GetComponents<AudioSource>().Count(s => s.clip != null && s.clip.name == sound); }

	SaveOptions Options { get { return SaveManager.GetInstance().saveOptions; } }

	[Fact]
	public void ArrowEnterAndEscapeMoveSubmitAndBackOutThroughTheMenus()
	{
		GameObject top = Menu("Top", _canvas.transform);
		GameObject play = Entry("Play", top.transform);
		GameObject open = Entry("Options", top.transform, typeof(EnableObjectMenuAction), typeof(DisableObjectMenuAction));
		LinkVertically(play, open);
		GameObject options = MenuScene.New("Options Menu", _canvas.transform);
		options.AddComponent<BackEventHandler>();
		options.AddComponent<DisableObjectMenuAction>()._gameObject = options;
		options.AddComponent<EnableObjectMenuAction>()._gameObject = top;
		GameObject vibration = Entry("Vibration", options.transform, typeof(ChangeVibrationStateMenuAction));
		open.GetComponent<EnableObjectMenuAction>()._gameObject = options;
		open.GetComponent<DisableObjectMenuAction>()._gameObject = top;
		_pause.PauseGame();
		_events.SetSelectedGameObject(play);
		Run(30);

		MenuScene.Press(KeyCode.DownArrow);
		Assert.Same(open, _events.currentSelectedGameObject);
		Assert.Same(open, _selector.selectedMenuObject);
		Assert.Same(open, _pause._lastSelectedGameObject);
		Assert.Equal(Color.red, LabelColor(open));
		Assert.Equal(Color.white, LabelColor(play));
		Assert.Equal(1, Played("SelectSound"));

		MenuScene.Press(KeyCode.Return);
		Assert.True(options.activeSelf);
		Assert.False(top.activeSelf);
		Assert.Equal(1, Played("ActionSound"));

		_events.SetSelectedGameObject(vibration);
		Run(5);
		MenuScene.Press(KeyCode.Escape);
		Assert.False(options.activeSelf);
		Assert.True(top.activeSelf);
		Assert.Equal(1, Played("BackSound"));
		Assert.True(_pause.isGamePaused);
	}

	[Fact]
	public void OptionEntriesCycleTheirSavedOptionBothWaysAndWrap()
	{
		GameObject menu = Menu("Gameplay", _canvas.transform);
		GameObject vibration = Entry("Vibration", menu.transform, typeof(ChangeVibrationStateMenuAction));
		GameObject marker = Entry("Marker", menu.transform, typeof(ChangePlayerMarkerMenuAction));
		GameObject language = Entry("Language", menu.transform, typeof(ChangeSubtitleLanguageMenuAction));
		GameObject hookLine = MenuScene.New("Hook Line", menu.transform);
		hookLine.AddComponent<MenuButton>();
		hookLine.AddComponent<ChangeHookLineTutorialMenuAction>()._hookLineTutorialFlag = GameFlag.INTRO_DONE;
		MenuScene.Active(hookLine);
		LinkVertically(vibration, marker);
		Options.subtitleLanguage = SubtitleLanguage.ENGLISH;
		_pause.PauseGame();
		Run(2);

		_events.SetSelectedGameObject(vibration);
		_events.SendSubmit();
		Assert.False(Options.vibrationEnabled);
		Assert.Equal("Disabled", vibration.GetComponentInChildren<TextMeshProUGUI>().text);
		_events.SendMove(MoveDirection.Right);
		Assert.True(Options.vibrationEnabled);
		// A move that leads to a neighbour is navigation, not a change of the value.
		_events.SendMove(MoveDirection.Down);
		Assert.Same(marker, _events.currentSelectedGameObject);
		Assert.True(Options.vibrationEnabled);

		Options.markerState = MarkerState.OFF;
		_events.SendMove(MoveDirection.Left);
		Assert.Equal(MarkerState.ALWAYS_ON, Options.markerState);
		_events.SendMove(MoveDirection.Right);
		Assert.Equal(MarkerState.OFF, Options.markerState);
		_events.SendSubmit();
		Assert.Equal(MarkerState.BOSS_ONLY, Options.markerState);

		_events.SetSelectedGameObject(language);
		_events.SendSubmit();
		Assert.Equal(SubtitleLanguage.FRENCH, Options.subtitleLanguage);
		Assert.Equal("fr", SmartLocalization.LanguageManager.Instance.LoadedLanguage);
		Assert.Equal("Français", language.GetComponentInChildren<TextMeshProUGUI>().text);
		_events.SendMove(MoveDirection.Left);
		_events.SendMove(MoveDirection.Left);
		Assert.Equal(SubtitleLanguage.KOREAN, Options.subtitleLanguage);
		Assert.Equal("en", SmartLocalization.LanguageManager.Instance.LoadedLanguage);

		SaveGame save = SaveManager.GetInstance().currentSaveGame;
		Assert.False(save.HasFlag(GameFlag.INTRO_DONE, false));
		_events.SetSelectedGameObject(hookLine);
		_events.SendSubmit();
		Assert.True(save.HasFlag(GameFlag.INTRO_DONE, false));
		_events.SendMove(MoveDirection.Left);
		Assert.False(save.HasFlag(GameFlag.INTRO_DONE, false));
	}

	[Fact]
	public void VideoChoicesAreAppliedOnlyWhenLeavingTheirMenu()
	{
		Screen.SetResolution(1920, 1080, true);
		QualitySettings.vSyncCount = 1;
		QualitySettings.masterTextureLimit = 0;
		Options.enableParticleEffects = true;
		GameObject video = MenuScene.New("Video", _canvas.transform);
		video.AddComponent<BackEventHandler>();
		video.AddComponent<DisableObjectMenuAction>()._gameObject = video;
		Type[] actions = { typeof(ChangeVSyncMenuAction), typeof(ChangeScreenModeMenuAction), typeof(ChangeTextureQualityMenuAction), typeof(ChangeParticleEffectsMenuAction), typeof(ChangeResolutionMenuAction) };
		GameObject[] entries = actions.Select(a => Entry(a.Name, video.transform, a)).ToArray();
		MenuScene.Active(video);
		_pause.PauseGame();
		Run(2);

		foreach (GameObject entry in entries)
		{
			_events.SetSelectedGameObject(entry);
			_events.SendSubmit();
		}
		// The last resolution does not wrap to the first; a left move steps back.
		Assert.Equal(1920, entries[4].GetComponent<ChangeResolutionMenuAction>().resolution.width);
		_events.SendMove(MoveDirection.Left);
		Assert.True(Screen.fullScreen);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.True(Options.enableParticleEffects);

		_events.SendCancel();
		Assert.False(video.activeSelf);
		Assert.False(Options.vsyncEnabled);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.False(Options.fullScreenEnabled);
		Assert.False(Screen.fullScreen);
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		Assert.False(Options.enableParticleEffects);
		Assert.Equal((1600, 900), (Screen.width, Screen.height));
		Assert.Equal(1600, Options.screenWidth);
	}

	[Fact]
	public void VolumeSliderStartsFromTheMixerAndMovesOnlyItsChannel()
	{
		AudioMixer mixer = new AudioMixer();
		GameUtil.audioMusic = mixer.AddGroup("Music");
		mixer.SetFloat("MusicVolume", SaveOptions.ConvertAudioFloatToVolume(0.5f));
		mixer.SetFloat("SFXVolume", SaveOptions.ConvertAudioFloatToVolume(0.3f));
		GameObject entry = MenuScene.New("Music", _canvas.transform);
		MenuSlider slider = entry.AddComponent<MenuSlider>();
		entry.AddComponent<SoundSliderController>()._soundType = SoundSlider.MUSIC;
		MenuScene.Active(entry);
		_pause.PauseGame();
		Run(2);
		Assert.Equal(0.5f, slider.value, 3);

		_events.SetSelectedGameObject(entry);
		_events.SendMove(MoveDirection.Right);
		float music, sfx;
		mixer.GetFloat("MusicVolume", out music);
		mixer.GetFloat("SFXVolume", out sfx);
		Assert.Equal(0.6f, SaveOptions.ConvertAudioVolumeToFloat(music), 3);
		Assert.Equal(0.3f, SaveOptions.ConvertAudioVolumeToFloat(sfx), 3);
		Assert.Same(entry, _selector.selectedMenuObject);
	}

	[Fact]
	public void PauseKeyFreezesTimeAndOnlyThePauseMenuItselfResumes()
	{
		_pause._pauseMenu.AddComponent<Canvas>();
		MenuScene.Active(MenuScene.New("Selector", _pause._pauseMenu.transform)).AddComponent<BaseMenuSelector>();
		GameObject resume = Entry("Resume", _pause._pauseMenu.transform, typeof(UnpauseMenuAction));
		Run(2);
		MenuScene.Press(KeyCode.Escape);
		Assert.True(_pause.isGamePaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(GameUtil.Input.enabled);
		Assert.Equal(1, Played("ActionSound"));

		// In a submenu (pause menu hidden) the key does not resume.
		MenuScene.Press(KeyCode.Escape);
		Assert.True(_pause.isGamePaused);

		_pause._pauseMenu.SetActive(true);
		_events.SetSelectedGameObject(resume);
		MenuScene.Press(KeyCode.Return);
		Assert.False(_pause.isGamePaused);
		Assert.Equal(1f, Time.timeScale);
		Run(10);
		Assert.True(GameUtil.Input.enabled);

		MenuScene.Press(KeyCode.Escape);
		Assert.True(_pause.isGamePaused);
		MenuScene.Press(KeyCode.Escape);
		Assert.False(_pause.isGamePaused);
		Assert.Equal(1, Played("BackSound"));
		Run(10);

		// Credits showing block the pause key.
		_pause._credits.SetActive(true);
		MenuScene.Press(KeyCode.Escape);
		Assert.False(_pause.isGamePaused);
		_pause._credits.SetActive(false);

		// Input locked by someone else before the pause stays locked after it.
		GameUtil.Input.enabled = false;
		_pause.PauseGame();
		_pause.ResumeGame();
		Run(10);
		Assert.False(GameUtil.Input.enabled);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void HoldingDeleteOnAFilledSlotOpensTheEraseConfirmationForThatSlot()
	{
		GameObject confirm = MenuScene.New("Erase Confirmation", _canvas.transform);
		GameObject erase = Entry("Erase", confirm.transform, typeof(EraseSaveGameMenuAction));
		GameObject slots = Menu("Slots", _canvas.transform);
		GameMenuButton[] buttons = new GameMenuButton[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject slot = MenuScene.New("Slot " + i, slots.transform);
			buttons[i] = slot.AddComponent<GameMenuButton>();
			buttons[i]._saveIndex = (SaveManager.SaveGameIndex)(i + 1);
			buttons[i]._newGameConfirmCanvas = confirm;
			MenuScene.Active(MenuScene.New("Label", slot.transform)).AddComponent<TextMeshProUGUI>();
			MenuScene.Active(slot);
		}
		SaveGame filled = SaveManager.GetInstance().GetSaveGame(SaveManager.SaveGameIndex.SAVE_3);
		filled.AddFlag(GameFlag.INTRO_DONE, false);
		_pause.PauseGame(false);
		Run(2);

		// The empty slot never asks.
		_events.SetSelectedGameObject(buttons[0].gameObject);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Delete, true);
		Run(180);
		Assert.False(confirm.activeSelf);

		// Letting go before the hold time starts the count again.
		_events.SetSelectedGameObject(buttons[1].gameObject);
		Assert.Equal(1f, LabelColor(buttons[1].gameObject).a);
		Assert.Equal(0.25f, LabelColor(buttons[0].gameObject).a);
		Run(90);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Delete, false);
		Run(2);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Delete, true);
		Run(90);
		Assert.False(confirm.activeSelf);
		Run(40);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Delete, false);
		Assert.True(confirm.activeSelf);
		Assert.Equal(SaveManager.SaveGameIndex.SAVE_3, erase.GetComponent<EraseSaveGameMenuAction>()._saveIndex);

		_events.SetSelectedGameObject(erase);
		_events.SendSubmit();
		Assert.True(filled.IsEmpty());
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(PersistentPath, "SAVE_GAME.sav")));
	}

	[Fact]
	public void SlotAndMainMenuActionsStartGamesAndReachTheirServices()
	{
		GameObject difficulty = MenuScene.New("Choose Difficulty", _canvas.transform);
		GameObject hard = Entry("Hard", difficulty.transform, typeof(ChangeDifficultyMenuAction));
		hard.GetComponent<ChangeDifficultyMenuAction>()._difficulty = Difficulty.HARD;
		GameObject main = Menu("Main", _canvas.transform);
		GameObject load = Entry("Slot 2", main.transform, typeof(LoadGameMenuAction));
		load.GetComponent<LoadGameMenuAction>()._saveIndex = SaveManager.SaveGameIndex.SAVE_2;
		load.GetComponent<LoadGameMenuAction>()._chooseDifficultyCanvas = difficulty;
		GameObject video = Entry("Video", main.transform, typeof(PlayVideoMenuAction));
		video.GetComponent<PlayVideoMenuAction>()._videoName = "Intro";
		GameObject url = Entry("Site", main.transform, typeof(OpenUrlMenuAction));
		GameObject newGame = Entry("New Game", main.transform, typeof(NewGameMenuAction));
		GameObject quit = Entry("Quit", main.transform, typeof(QuitMenuAction));
		string requested = null;
		_pause.VideoRequest += name => requested = name;
		SaveManager.GetInstance().GetSaveGame(SaveManager.SaveGameIndex.SAVE_2).AddFlag(GameFlag.TEMP_NEW_GAME_INTRO, false);
		_pause.PauseGame(false);
		Run(2);

		// A slot whose intro was never played starts a new game through the difficulty choice.
		_events.SetSelectedGameObject(load);
		_events.SendSubmit();
		Assert.Equal(SaveManager.SaveGameIndex.SAVE_2, SaveManager.GetInstance().currentSaveGameIndex);
		Assert.True(SaveManager.GetInstance().currentSaveGame.IsEmpty());
		Assert.True(difficulty.activeSelf);
		_events.SetSelectedGameObject(hard);
		_events.SendSubmit();
		Assert.Equal(Difficulty.HARD, SaveManager.GetInstance().currentSaveGame.difficulty);

		_events.SetSelectedGameObject(video);
		_events.SendSubmit();
		Assert.Equal("Intro", requested);
		_events.SetSelectedGameObject(url);
		_events.SendSubmit();
		Assert.Equal(url.GetComponent<OpenUrlMenuAction>()._url, Application.LastOpenedUrl);

		SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.INTRO_DONE, false);
		_events.SetSelectedGameObject(newGame);
		_events.SendSubmit();
		Assert.True(SaveManager.GetInstance().currentSaveGame.IsEmpty());
		Assert.True(_loader._whiteTransitionIn.gameObject.activeSelf);

		_events.SetSelectedGameObject(quit);
		_events.SendSubmit();
		Run(1);
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void PlayerButtonAsksForAControllerUntilItsPlayerHasOne()
	{
		GameObject players = Menu("Players", _canvas.transform);
		GameObject entry = MenuScene.New("Player 2", players.transform);
		PlayerMenuButton button = entry.AddComponent<PlayerMenuButton>();
		button._playerId = 1;
		button._uiName = MenuScene.Active(MenuScene.New("Name", entry.transform)).AddComponent<TextMeshProUGUI>();
		button._icon = MenuScene.Active(MenuScene.New("Icon", entry.transform)).AddComponent<Image>();
		MenuScene.Active(entry);
		_pause.PauseGame(false);
		Run(2);
		Assert.False(button.isPlayerConnected);
		Assert.Equal("Connect a controller", button._uiName.text);

		Joystick pad = ReInput.controllers.AddJoystick("Gamepad");
		ReInput.players.GetPlayer(1).controllers.AddController(pad, true);
		_pause.ResumeGame();
		_pause.PauseGame(false);
		Assert.True(button.isPlayerConnected);
		Assert.Equal(PlatformManager.Instance.GetGamerTag() + " (1)", button._uiName.text);
	}
}
