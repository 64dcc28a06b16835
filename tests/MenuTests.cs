/*
 * Test base and tests for the menus, the pause screen and input: MenuInputTest resets the game's
 * statics, fails a test that logged an engine exception, and offers helpers that build an inactive
 * object, set its fields, then show it. BuildMenus() puts together the level loader, an event
 * system on the input module, the pause screen with its sounds, and a menu canvas with a selector,
 * which each MenuTests test then fills with entries and drives through key presses or direct
 * event-system calls. Sounds are checked by counting audio sources whose clip carries the sound's
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// Menu and input tests: the game's singletons outlive EngineLoop.Reset(), so each test starts
/// from a fresh PlayerInput, SaveManager (options and slots) and time scale; and a test fails when
/// the engine caught and logged an exception from the game's messages.
public abstract class MenuInputTest : EngineTest
{
	/// <summary>
	/// Exception messages plus stack traces collected from the log during the test, read in
	/// Dispose.
	/// </summary>
	readonly List<string> _thrown = new List<string>();

	protected MenuInputTest()
	{
		ResetStatics();
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) _thrown.Add(text + "\n" + stack); };
	}

	public override void Dispose()
	{
		// The list is copied before base.Dispose runs, so only exceptions from the test's own
		// frames go into the check.
		string[] thrown = _thrown.ToArray();
		base.Dispose();
		ResetStatics();
		// Asserting last means the statics are reset even when the test fails on a logged
		// exception.
		Assert.True(thrown.Length == 0, string.Join("\n", thrown));
	}

	static void ResetStatics()
	{
		// Clears any time modifiers so a paused test does not leave the next one with a frozen
		// time scale.
		GameUtil.RemoveTimeModifiers(0f);
		GameUtil.audioMusic = null;
		AudioListener.pause = false;
	}

	protected static SaveOptions Options { get { return SaveManager.GetInstance().saveOptions; } }

	/// An inactive object (fields are set before Awake), under parent when given.
	protected static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	protected static GameObject Show(GameObject go) { go.SetActive(true); return go; }

	/// <summary>
	/// setup runs while the object is still inactive, so the component's fields are set before the
	/// object is shown and starts up.
	/// </summary>
	protected static T Add<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
	{
		GameObject go = Obj(name, parent);
		T component = go.AddComponent<T>();
		if (setup != null) setup(component);
		Show(go);
		return component;
	}

	protected static void StartInput()
	{
		// The tag is how the input manager object is recognised; StartInput must run before any
		// key is fed.
		Add<InputManager>("Rewired Input Manager").tag = "RewiredInputManager";
	}

	/// Holds the key two frames (fed input is read from the next frame), then lets go.
	protected static void Press(KeyCode key)
	{
		ReInput.controllers.Keyboard.SetKey(key, true);
		EngineLoop.RunFrames(2);
		ReInput.controllers.Keyboard.SetKey(key, false);
		// The extra frame after release lets the key-up be read before the caller checks the
		// result.
		EngineLoop.RunFrames(1);
	}

	// ---- the pause screen and a menu canvas under it, as the game's scenes hold them ----

	protected PauseScreen Pause;
	protected AudioManager Audio;
	protected EventSystem Events;
	protected LevelLoader Loader;
	protected ChangeTextStyleMenuSelector Selector;
	protected GameObject Canvas;

	/// <summary>
	/// Called from the MenuTests constructor, so each test starts with a fresh menu scene; input
	/// comes first because the event system's module reads it.
	/// </summary>
	protected void BuildMenus()
	{
		StartInput();
		Add<tk2dCamera>("UI Camera", null, c => c.gameObject.AddComponent<Camera>()).tag = "UICamera";
		Loader = Add<LevelLoader>("Level Loader", null, l =>
		{
			l._whiteScreen = Obj("White", l.transform);
			l._whiteTransitionIn = Obj("In", l.transform).AddComponent<SequentiableBehaviour>();
			l._whiteTransitionOut = Obj("Out", l.transform).AddComponent<SequentiableBehaviour>();
		});
		// The Rewired input module turns fed keys into the event system's move, submit and cancel.
		Events = Add<EventSystem>("EventSystem", null, e => e.gameObject.AddComponent<RewiredStandaloneInputModule>());
		Pause = Add<PauseScreen>("Pause Screen", null, p =>
		{
			Audio = Add<AudioManager>("Audio", p.transform, a =>
			{
				// The audio has to play while the game is paused, since most menu tests pause
				// before navigating.
				a._canPlayWhilePaused = true;
				// Each sound has one clip named after the sound itself, which is what Played
				// counts by.
				a._sounds = new[] { "SelectSound", "ActionSound", "BackSound" }
					.Select(n => new AudioManager.Sound { _name = n, _clips = new[] { new AudioClip { name = n } } }).ToArray();
			});
			p._screen = Obj("Screen", p.transform);
			p._pauseMenu = Obj("Pause Menu", p._screen.transform);
			// The pause screen's screens are all created inactive; tests switch on the ones they
			// need.
			p._mainMenu = Obj("Main Menu", p.transform);
			p._credits = Obj("Credits", p.transform);
			p._firstScreen = Obj("First Screen", p.transform);
			p._consoleSetup = Obj("Console Setup", p.transform);
		});
		// The menu canvas sits under the pause screen's Screen object, so its entries belong to
		// the pause screen.
		Canvas = Obj("Menu Canvas", Pause._screen.transform);
		Canvas.AddComponent<Canvas>();
		Selector = Add<ChangeTextStyleMenuSelector>("Selector", Canvas.transform, s =>
		{
			// The selected entry's label turns red; with empty prefix and suffix the label text
			// stays unchanged.
			s._fontColor = Color.red;
			s._prefix = s._suffix = string.Empty;
			s._selectorImage = Obj("Selector Image", s.transform.parent).AddComponent<Image>();
		});
		Show(Canvas);
		EngineLoop.RunFrames(1);
	}

	/// A menu entry: a widget (MenuButton unless given) with its action T and a TMP label.
	protected static T Entry<T>(string name, Transform parent, Action<T> setup = null, Type widget = null) where T : Component
	{
		GameObject entry = Obj(name, parent);
		entry.AddComponent(widget ?? typeof(MenuButton));
		Show(Obj("Label", entry.transform)).AddComponent<TextMeshProUGUI>().text = name;
		T action = entry.AddComponent<T>();
		if (setup != null) setup(action);
		Show(entry);
		return action;
	}

	protected static TextMeshProUGUI Label(Component entry) { return entry.GetComponentInChildren<TextMeshProUGUI>(); }

	/// <summary>
	/// Counts the audio sources on the Audio object holding a clip of that name; the tests expect
	/// one per sound played.
	/// </summary>
	protected int Played(string sound) { return Audio.GetComponents<AudioSource>().Count(s => s.clip != null && s.clip.name == sound); }

	/// <summary>
	/// Sets the selection directly without navigating, so no select sound is expected from it.
	/// </summary>
	protected void Select(Component entry) { Events.SetSelectedGameObject(entry.gameObject); }
}

public class MenuTests : MenuInputTest
{
	public MenuTests() { BuildMenus(); }

	static GameObject Menu(string name, Transform parent) { return Show(Obj(name, parent)); }

	static void LinkVertically(Component up, Component down)
	{
		Selectable a = up.GetComponent<Selectable>(), b = down.GetComponent<Selectable>();
		// Navigation is a struct, so each side is copied, made explicit, given its neighbour and
		// assigned back.
		Navigation n = a.navigation; n.mode = Navigation.Mode.Explicit; n.selectOnDown = b; a.navigation = n;
		n = b.navigation; n.mode = Navigation.Mode.Explicit; n.selectOnUp = a; b.navigation = n;
	}

	[Fact]
	public void ArrowEnterAndEscapeMoveSubmitAndBackOutThroughTheMenus()
	{
		GameObject top = Menu("Top", Canvas.transform);
		// The options menu starts hidden; on cancel it hides itself and shows the top menu again
		// through its two actions.
		GameObject options = Obj("Options Menu", Canvas.transform);
		options.AddComponent<BackEventHandler>();
		options.AddComponent<DisableObjectMenuAction>()._gameObject = options;
		options.AddComponent<EnableObjectMenuAction>()._gameObject = top;
		var vibration = Entry<ChangeVibrationStateMenuAction>("Vibration", options.transform);
		var play = Entry<MenuButton>("Play", top.transform);
		var open = Entry<EnableObjectMenuAction>("Options", top.transform, a => a._gameObject = options);
		// Submitting the Options entry shows the options menu and hides the top menu.
		open.gameObject.AddComponent<DisableObjectMenuAction>()._gameObject = top;
		LinkVertically(play, open);
		Pause.PauseGame();
		Select(play);
		// 30 frames let the pause finish and the first selection settle before keys are fed.
		Run(30);

		Press(KeyCode.DownArrow);
		// A down arrow follows the explicit link from Play to Options and is mirrored by the
		// selector and by the pause screen's last selection.
		Assert.Same(open.gameObject, Events.currentSelectedGameObject);
		Assert.Same(open.gameObject, Selector.selectedMenuObject);
		Assert.Same(open.gameObject, Pause._lastSelectedGameObject);
		Assert.Equal(Color.red, Label(open).color);
		Assert.Equal(Color.white, Label(play).color);
		Assert.Equal(1, Played("SelectSound"));

		Press(KeyCode.Return);
		Assert.True(options.activeSelf);
		Assert.False(top.activeSelf);
		Assert.Equal(1, Played("ActionSound"));

		Select(vibration);
		Run(5);
		// Escape is the cancel that BackEventHandler answers, closing options and reopening the
		// top menu while the game stays paused.
		Press(KeyCode.Escape);
		Assert.False(options.activeSelf);
		Assert.True(top.activeSelf);
		Assert.Equal(1, Played("BackSound"));
		Assert.True(Pause.isGamePaused);
	}

	[Fact]
	public void OptionEntriesCycleTheirSavedOptionBothWaysAndWrap()
	{
		GameObject menu = Menu("Gameplay", Canvas.transform);
		var vibration = Entry<ChangeVibrationStateMenuAction>("Vibration", menu.transform, null, typeof(MenuToggle));
		var marker = Entry<ChangePlayerMarkerMenuAction>("Marker", menu.transform);
		var language = Entry<ChangeSubtitleLanguageMenuAction>("Language", menu.transform);
		var hookLine = Entry<ChangeHookLineTutorialMenuAction>("Hook Line", menu.transform, a => a._hookLineTutorialFlag = GameFlag.INTRO_DONE);
		LinkVertically(vibration, marker);
		Options.subtitleLanguage = SubtitleLanguage.ENGLISH;
		Pause.PauseGame();
		Run(2);

		Select(vibration);
		bool wasOn = vibration.GetComponent<MenuToggle>().isOn;
		Events.SendSubmit();
		Assert.NotEqual(wasOn, vibration.GetComponent<MenuToggle>().isOn);
		// The test expects vibration to start on, so the first submit turns it off.
		Assert.False(Options.vibrationEnabled);
		Assert.Equal("Disabled", Label(vibration).text);
		// Vibration has no right neighbour, so a right move changes the value back instead of
		// navigating.
		Events.SendMove(MoveDirection.Right);
		Assert.True(Options.vibrationEnabled);
		// A move that leads to a neighbour is navigation, not a change of the value.
		Events.SendMove(MoveDirection.Down);
		Assert.Same(marker.gameObject, Events.currentSelectedGameObject);
		Assert.True(Options.vibrationEnabled);

		Options.markerState = MarkerState.OFF;
		// Worked sequence: from OFF a left move wraps to ALWAYS_ON, a right move goes back to OFF,
		// and a submit steps forward to BOSS_ONLY, as a right move would.
		Events.SendMove(MoveDirection.Left);
		Assert.Equal(MarkerState.ALWAYS_ON, Options.markerState);
		Events.SendMove(MoveDirection.Right);
		Assert.Equal(MarkerState.OFF, Options.markerState);
		Events.SendSubmit();
		Assert.Equal(MarkerState.BOSS_ONLY, Options.markerState);

		Select(language);
		Events.SendSubmit();
		Assert.Equal(SubtitleLanguage.FRENCH, Options.subtitleLanguage);
		Assert.Equal("fr", SmartLocalization.LanguageManager.Instance.LoadedLanguage);
		Assert.Equal("Français", Label(language).text);
		// Two left moves go French to English, then wrap to Korean; with Korean chosen the loaded
		// language is "en".
		Events.SendMove(MoveDirection.Left);
		Events.SendMove(MoveDirection.Left);
		Assert.Equal(SubtitleLanguage.KOREAN, Options.subtitleLanguage);
		Assert.Equal("en", SmartLocalization.LanguageManager.Instance.LoadedLanguage);

		SaveGame save = SaveManager.GetInstance().currentSaveGame;
		Select(hookLine);
		Events.SendSubmit();
		// The hook-line entry sets and clears the flag given in _hookLineTutorialFlag.
		Assert.True(save.HasFlag(GameFlag.INTRO_DONE, false));
		Events.SendMove(MoveDirection.Left);
		Assert.False(save.HasFlag(GameFlag.INTRO_DONE, false));
	}

	[Fact]
	public void VideoChoicesAreAppliedOnlyWhenLeavingTheirMenu()
	{
		// Known starting settings, each different from what the menu will choose, so every change
		// shows.
		Screen.SetResolution(1920, 1080, true);
		QualitySettings.vSyncCount = 1;
		QualitySettings.masterTextureLimit = 0;
		Options.enableParticleEffects = true;
		GameObject video = Obj("Video", Canvas.transform);
		video.AddComponent<BackEventHandler>();
		video.AddComponent<DisableObjectMenuAction>()._gameObject = video;
		Component[] entries =
		{
			Entry<ChangeVSyncMenuAction>("VSync", video.transform), Entry<ChangeScreenModeMenuAction>("Mode", video.transform),
			Entry<ChangeTextureQualityMenuAction>("Textures", video.transform), Entry<ChangeParticleEffectsMenuAction>("Particles", video.transform),
			Entry<ChangeResolutionMenuAction>("Resolution", video.transform)
		};
		Show(video);
		Pause.PauseGame();
		Run(2);

		// Each video entry gets one submit, which changes its choice without applying it.
		foreach (Component entry in entries)
		{
			Select(entry);
			Events.SendSubmit();
		}
		// The last resolution does not wrap to the first; a left move steps back.
		Assert.Equal("1920x1080", Label(entries[4]).text);
		Events.SendMove(MoveDirection.Left);
		// Until the menu is left, the screen, vsync and particles keep their old values.
		Assert.True(Screen.fullScreen);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.True(Options.enableParticleEffects);

		// Cancel closes the menu and applies all choices at once: vsync off, windowed, texture
		// limit 1, particles off and 1600 by 900 after the left step.
		Events.SendCancel();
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
		// Music at 0.5 and effects at 0.3, so a change to one channel can be told apart from the
		// other.
		mixer.SetFloat("MusicVolume", SaveOptions.ConvertAudioFloatToVolume(0.5f));
		mixer.SetFloat("SFXVolume", SaveOptions.ConvertAudioFloatToVolume(0.3f));
		GameObject entry = Obj("Music", Canvas.transform);
		MenuSlider slider = entry.AddComponent<MenuSlider>();
		entry.AddComponent<SoundSliderController>()._soundType = SoundSlider.MUSIC;
		Show(entry);
		Pause.PauseGame();
		Run(2);
		// The slider takes its starting value from the mixer's music volume, not from saved
		// options.
		Assert.Equal(0.5f, slider.value, 3);

		Select(slider);
		Events.SendMove(MoveDirection.Right);
		float music, sfx;
		mixer.GetFloat("MusicVolume", out music);
		mixer.GetFloat("SFXVolume", out sfx);
		// A right move adds 0.1 to music only, 0.5 to 0.6, while effects stay at 0.3.
		Assert.Equal(0.6f, SaveOptions.ConvertAudioVolumeToFloat(music), 3);
		Assert.Equal(0.3f, SaveOptions.ConvertAudioVolumeToFloat(sfx), 3);
		Assert.Same(entry, Selector.selectedMenuObject);
	}

	[Fact]
	public void PauseKeyFreezesTimeAndOnlyThePauseMenuItselfResumes()
	{
		Pause._pauseMenu.AddComponent<Canvas>();
		Add<BaseMenuSelector>("Selector", Pause._pauseMenu.transform);
		var resume = Entry<UnpauseMenuAction>("Resume", Pause._pauseMenu.transform);
		Run(2);
		// Escape pauses: time stops, player input is switched off and the action sound plays.
		Press(KeyCode.Escape);
		Assert.True(Pause.isGamePaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(GameUtil.Input.enabled);
		Assert.Equal(1, Played("ActionSound"));

		// In a submenu (pause menu hidden) the key does not resume.
		Press(KeyCode.Escape);
		Assert.True(Pause.isGamePaused);

		Pause._pauseMenu.SetActive(true);
		Select(resume);
		Press(KeyCode.Return);
		Assert.False(Pause.isGamePaused);
		Assert.Equal(1f, Time.timeScale);
		// Input comes back some frames after the resume, not on the same frame.
		Run(10);
		Assert.True(GameUtil.Input.enabled);

		// With the pause menu now showing, Escape both pauses and resumes, and resuming plays the
		// back sound.
		Press(KeyCode.Escape);
		Assert.True(Pause.isGamePaused);
		Press(KeyCode.Escape);
		Assert.False(Pause.isGamePaused);
		Assert.Equal(1, Played("BackSound"));
		Run(10);

		// Credits showing block the pause key.
		Pause._credits.SetActive(true);
		Press(KeyCode.Escape);
		Assert.False(Pause.isGamePaused);
	}

	[Fact]
	public void HoldingDeleteOnAFilledSlotOpensTheEraseConfirmationForThatSlot()
	{
		GameObject confirm = Obj("Erase Confirmation", Canvas.transform);
		var erase = Entry<EraseSaveGameMenuAction>("Erase", confirm.transform);
		GameObject slots = Menu("Slots", Canvas.transform);
		// Slot buttons get save indexes 1 and 2; the assertions below tie index 2 to SAVE_3, the
		// slot that is given a flag.
		GameMenuButton[] buttons = Enumerable.Range(1, 2).Select(i => Add<GameMenuButton>("Slot " + i, slots.transform, b =>
		{
			b._saveIndex = (SaveManager.SaveGameIndex)i;
			b._newGameConfirmCanvas = confirm;
			Show(Obj("Label", b.transform)).AddComponent<TextMeshProUGUI>();
		})).ToArray();
		SaveGame filled = SaveManager.GetInstance().GetSaveGame(SaveManager.SaveGameIndex.SAVE_3);
		// One flag is enough to make SAVE_3 count as filled.
		filled.AddFlag(GameFlag.INTRO_DONE, false);
		Pause.PauseGame(false);
		Run(2);

		// The empty slot never asks.
		Select(buttons[0]);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Delete, true);
		// 180 frames of holding Delete on the empty slot never open the confirmation.
		Run(180);
		Assert.False(confirm.activeSelf);

		// Letting go before the hold time starts the count again.
		Select(buttons[1]);
		Assert.Equal(1f, Label(buttons[1]).color.a);
		// The selected slot's label is fully opaque and the other is dimmed to 0.25.
		Assert.Equal(0.25f, Label(buttons[0]).color.a);
		// Worked timing: 90 frames held then released resets the count, a fresh 90 frames is not
		// enough, and 130 in a row is.
		Run(90);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Delete, false);
		Run(2);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Delete, true);
		Run(90);
		Assert.False(confirm.activeSelf);
		Run(40);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Delete, false);
		Assert.True(confirm.activeSelf);
		// The erase entry is given the slot that opened the confirmation.
		Assert.Equal(SaveManager.SaveGameIndex.SAVE_3, erase._saveIndex);

		Select(erase);
		Events.SendSubmit();
		Assert.True(filled.IsEmpty());
		// Erasing empties the slot and writes the save file to the persistent path.
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(PersistentPath, "SAVE_GAME.sav")));
	}

	[Fact]
	public void SlotAndMainMenuActionsStartGamesAndReachTheirServices()
	{
		GameObject difficulty = Obj("Choose Difficulty", Canvas.transform);
		var hard = Entry<ChangeDifficultyMenuAction>("Hard", difficulty.transform, a => a._difficulty = Difficulty.HARD);
		GameObject main = Menu("Main", Canvas.transform);
		var load = Entry<LoadGameMenuAction>("Slot 2", main.transform, a =>
		{
			a._saveIndex = SaveManager.SaveGameIndex.SAVE_2;
			a._chooseDifficultyCanvas = difficulty;
		});
		var video = Entry<PlayVideoMenuAction>("Video", main.transform, a => a._videoName = "Intro");
		var url = Entry<OpenUrlMenuAction>("Site", main.transform);
		var quit = Entry<QuitMenuAction>("Quit", main.transform);
		var newGame = Entry<NewGameMenuAction>("New Game", main.transform);
		string requested = null;
		Pause.VideoRequest += name => requested = name;
		// SAVE_2 holds only the new-game intro flag, which the load action treats as a slot to
		// start fresh.
		SaveManager.GetInstance().GetSaveGame(SaveManager.SaveGameIndex.SAVE_2).AddFlag(GameFlag.TEMP_NEW_GAME_INTRO, false);
		Pause.PauseGame(false);
		Run(2);

		// A slot whose intro was never played starts a new game through the difficulty choice.
		Select(load);
		Events.SendSubmit();
		Assert.Equal(SaveManager.SaveGameIndex.SAVE_2, SaveManager.GetInstance().currentSaveGameIndex);
		// Loading makes SAVE_2 current, clears it and shows the difficulty choice instead of
		// loading.
		Assert.True(SaveManager.GetInstance().currentSaveGame.IsEmpty());
		Assert.True(difficulty.activeSelf);
		Select(hard);
		Events.SendSubmit();
		Assert.Equal(Difficulty.HARD, SaveManager.GetInstance().currentSaveGame.difficulty);

		Select(video);
		Events.SendSubmit();
		// The video action does not play anything itself; it raises VideoRequest with its name.
		Assert.Equal("Intro", requested);
		Select(url);
		Events.SendSubmit();
		// Whatever URL the action holds is the one the engine was asked to open.
		Assert.Equal(url._url, Application.LastOpenedUrl);
		Select(quit);
		Events.SendSubmit();
		Assert.True(EngineLoop.QuitRequested);

		// With INTRO_DONE set the current slot is not empty, so New Game has something to clear
		// before starting the white transition.
		SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.INTRO_DONE, false);
		Select(newGame);
		Events.SendSubmit();
		Assert.True(SaveManager.GetInstance().currentSaveGame.IsEmpty());
		Assert.True(Loader._whiteTransitionIn.gameObject.activeSelf);
	}

	[Fact]
	public void QuittingFromTheMainMenuEndsTheGameWithoutTheMenuResettingThePlayer()
	{
		// A player with physics, plus the startup and main-menu objects, so quitting tears down a
		// scene like the game's.
		Add<PhysicsManager>("Player", null, p => { p.tag = "Player"; p.gameObject.AddComponent<Rigidbody2D>(); });
		Add<GameStartup>("GameStartup");
		Add<MainMenuController>("MainMenu");
		var quit = Entry<QuitMenuAction>("Quit", Menu("Main", Canvas.transform).transform);
		Run(2);

		Select(quit);
		Events.SendSubmit();
		EngineLoop.Step(1f / 60f);
		// Unity's equality reports a destroyed component as null, so this checks the quit action's
		// object is gone.
		Assert.True(quit == null); // everything destroyed; Dispose fails the test on a caught exception
	}

	[Fact]
	public void PlayerButtonAsksForAControllerUntilItsPlayerHasOne()
	{
		// The button is for player id 1 and shows a name text and an icon.
		PlayerMenuButton button = Add<PlayerMenuButton>("Player 2", Menu("Players", Canvas.transform).transform, b =>
		{
			b._playerId = 1;
			b._uiName = Show(Obj("Name", b.transform)).AddComponent<TextMeshProUGUI>();
			b._icon = Show(Obj("Icon", b.transform)).AddComponent<Image>();
		});
		Pause.PauseGame(false);
		Run(2);
		Assert.False(button.isPlayerConnected);
		Assert.Equal("Connect a controller", button._uiName.text);

		ReInput.players.GetPlayer(1).controllers.AddController(ReInput.controllers.AddJoystick("Gamepad"), true);
		// Resuming and pausing again makes the button check the player's controllers anew.
		Pause.ResumeGame();
		Pause.PauseGame(false);
		Assert.True(button.isPlayerConnected);
		Assert.Equal(PlatformManager.Instance.GetGamerTag() + " (1)", button._uiName.text);
	}
}
