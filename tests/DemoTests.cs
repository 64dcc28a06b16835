/*
 * Drives the demo loop, credits and video players through the real pause screen, level loader and
 * Rewired input. Scene builds the shared rig and keeps the pause screen and loader in fields that
 * later asserts read. Press and Run advance frames with simulated keys. Credits puts a configured
 * ScrollingCredits on the pause screen's credits object, and each credits test adjusts it before
 * ShowCredits opens it. The image-video test points Application at a copied data folder, so it
 * does that before Scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// Job 22: the demo loop (DemoScene, RestartDemo, EnableWhenNoInputDemo), the credits and the two
/// video players, on the pause screen, level loader and input the game itself uses.
public class DemoTests : EngineTest
{
	PauseScreen pause;
	LevelLoader loader;

	/// <summary>
	/// Objects whose component fields are set are created inactive and switched on afterwards, so
	/// Awake sees the set fields; the last frame lets Start run before a test acts.
	/// </summary>
	void Scene()
	{
		Inactive("Rewired").AddComponent<InputManager>().gameObject.SetActive(true);
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<tk2dCamera>();

		GameObject ps = Inactive("PauseScreen");
		pause = ps.AddComponent<PauseScreen>();
		pause._screen = Inactive("Screen", ps.transform);
		pause._pauseMenu = Inactive("PauseMenu", pause._screen.transform);
		pause._mainMenu = Inactive("MainMenu", ps.transform);
		pause._credits = Inactive("Credits", ps.transform);
		pause._firstScreen = new GameObject("First");
		pause._firstScreen.transform.SetParent(pause._screen.transform, false);
		pause._consoleSetup = Inactive("Console", ps.transform);
		ps.SetActive(true);

		GameObject ll = Inactive("LevelLoader");
		loader = ll.AddComponent<LevelLoader>();
		loader._whiteScreen = Inactive("White", ll.transform);
		loader._whiteTransitionIn = Inactive("In", ll.transform).AddComponent<SequentiableBehaviour>();
		loader._whiteTransitionOut = Inactive("Out", ll.transform).AddComponent<SequentiableBehaviour>();
		ll.SetActive(true);
		// The loader needs a current level: RestartDemo reloads it, and the first credits test
		// reads its name.
		loader.SetCurrentLevel(Inactive("Level").AddComponent<LevelSettings>());
		Run(1);
	}

	/// <summary>
	/// Holds the key for exactly one frame; no frame follows the release, so the next Run sees the
	/// key up.
	/// </summary>
	static void Press(KeyCode key)
	{
		ReInput.controllers.Keyboard.SetKey(key, true);
		Run(1);
		ReInput.controllers.Keyboard.SetKey(key, false);
	}

	[Fact]
	public void DemoSceneFlagsTheSaveAndRestartDemoWipesItAndRestartsTheLevelUnpaused()
	{
		Scene();
		new GameObject("Demo").AddComponent<DemoScene>();
		Assert.True(SaveManager.GetInstance().currentSaveGame.HasFlag(GameFlag.SHOWFLOOR_BUILD, true));
		// DemoScene set the flag checked with true; the plain flag is added by hand so the restart
		// has a set flag to wipe.
		SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.SHOWFLOOR_BUILD);
		// Pausing sets timeScale to 0, so the later timeScale of 1 and cleared pause show that
		// RestartDemo also unpauses.
		pause.PauseGame();
		Assert.Equal(0f, Time.timeScale);

		new GameObject("Restart").AddComponent<RestartDemo>();
		Run(1);
		Assert.False(SaveManager.GetInstance().currentSaveGame.HasFlag(GameFlag.SHOWFLOOR_BUILD));
		Assert.True(loader._whiteTransitionIn.gameObject.activeSelf, "the level reload has begun");
		Assert.False(pause.isGamePaused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void IdleDemoTargetShowsOnlyAfterTheRequiredTimeWithoutInput()
	{
		Scene();
		GameObject attract = Inactive("AttractMode");
		EnableWhenNoInputDemo idle = Inactive("Idle").AddComponent<EnableWhenNoInputDemo>();
		idle._target = attract;
		idle._requiredInactiveTime = 1f;
		idle.gameObject.SetActive(true);
		Run(40);
		// Each 40-frame wait is about 0.67 s, under the 1 s requirement, so the tap must reset the
		// timer; holding D for 30 frames also counts as input.
		Press(KeyCode.Space);
		Run(40);
		ReInput.controllers.Keyboard.SetKey(KeyCode.D, true);
		Run(30);
		ReInput.controllers.Keyboard.SetKey(KeyCode.D, false);
		Assert.False(attract.activeSelf);
		pause.PauseGame();
		// From the D release, 62 frames (about 1.03 s) pass while paused with timeScale 0, so the
		// idle timer keeps counting through the pause; showing the target also unpauses.
		Run(62);
		Assert.True(attract.activeSelf);
		Assert.False(pause.isGamePaused);
	}

	/// The credits on the pause screen, one large-titled section of names, opened with ShowCredits.
	ScrollingCredits Credits()
	{
		// The tagged MusicManager exists before ShowCredits; the credits' own ManagedMusic starts
		// on an inactive object.
		GameObject musicManager = new GameObject("Music");
		musicManager.tag = "MusicManager";
		musicManager.AddComponent<MusicManager>();

		ScrollingCredits credits = pause._credits.AddComponent<ScrollingCredits>();
		GameObject music = Inactive("CreditsMusic");
		music.AddComponent<AudioSource>();
		credits._music = music.AddComponent<ManagedMusic>();
		credits._eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
		credits._fadeOutSequence = Inactive("FadeOut");
		credits._scrollSpeed = 100f;
		credits._scrollingObject = new GameObject("Scroll").AddComponent<RectTransform>();
		credits._creditHolder = credits._scrollingObject;
		credits.largeFontSize = 60f;
		credits.sectionFontSize = 30f;
		credits._credits = new List<ScrollingCredits.CreditSection>
		{
			new ScrollingCredits.CreditSection { sectionName = "*CREDITS_TITLE", names = new List<string> { "Ada", "", "Bob" } },
		};
		return credits;
	}

	[Fact]
	public void CreditsOpenFromThePauseScreenScrollAndCloseOnAButtonAfterTheDelay()
	{
		Scene();
		ScrollingCredits credits = Credits();
		EventSystem events = credits._eventSystem;
		GameObject music = credits._music.gameObject;
		// The menu scene is named as the current level, unlike the next test, where _isInGame
		// marks the menu scene as another level.
		credits._menuSceneName = loader.CurrentLevel.levelName;
		// At 3000 units tall the end of the scroll stays far beyond the 100 units scrolled here.
		credits._scrollingObject.sizeDelta = new Vector2(0f, 3000f);

		GameObject show = Inactive("ShowCredits");
		show.AddComponent<ShowCredits>();
		show.SetActive(true);
		// The game counts as paused while timeScale stays 1, so the credits still scroll.
		Assert.True(pause._credits.activeSelf && music.activeSelf);
		Assert.False(pause._firstScreen.activeSelf);
		Assert.True(pause.isGamePaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(events.sendNavigationEvents);

		Run(60);
		// At 100 units a second, 60 frames of about 1/60 s move about 100 units; the range allows
		// for rounding.
		Assert.InRange(credits._scrollingObject.localPosition.y, 95f, 101f);
		TextMeshProUGUI title = credits._creditHolder.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
		Assert.Equal(60f, title.fontSize);
		// Each name is followed by a newline, so "Ada", "" and "Bob" give "Ada\n\nBob\n".
		Assert.Equal("Ada\n\nBob\n", credits._creditHolder.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);

		// A Return soon after opening is ignored; after 150 more frames a second Return starts the
		// fade-out and gives navigation events back.
		Press(KeyCode.Return);
		Assert.False(credits._fadeOutSequence.activeSelf);
		Run(150);
		Press(KeyCode.Return);
		Assert.True(credits._fadeOutSequence.activeSelf);
		Assert.True(events.sendNavigationEvents);
	}

	[Fact]
	public void CreditsStartedInALevelScrollToTheEndOfTheirLaidOutTextsAndCloseAfterTheAutoCancelTime()
	{
		Scene();
		ScrollingCredits credits = Credits();
		credits._isInGame = true; // the menu scene is not this level
		credits._scrollSpeed = 300f;
		credits._timeBeforeAutoCancel = 1f;
		// Worked height: padding 20 top, title 60, spacing 10, four name lines of 200 and padding
		// 20 bottom make 910; two frames let the layout group and fitter size the object.
		credits.nameFontSize = 200f;
		// As the game's prefab holds it: a vertical layout group sized by a content size fitter.
		VerticalLayoutGroup group = credits._scrollingObject.gameObject.AddComponent<VerticalLayoutGroup>();
		group.spacing = 10f;
		group.padding = new RectOffset(0, 0, 20, 20);
		credits._scrollingObject.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
		new GameObject("ShowCredits").AddComponent<ShowCredits>();

		Run(2);
		Assert.Equal(20f + 60f + 10f + 4 * 200f + 20f, credits._scrollingObject.rect.height); // title, then four name lines
		Run(200); // the end is 805 units (2.7 s) on, then the auto-cancel second
		// 200 frames are about 3.3 s, short of the 2.7 s scroll plus the 1 s auto-cancel, so the
		// credits stay open; 30 more frames reach about 3.8 s.
		Assert.True(credits._music.gameObject.activeSelf && !credits._eventSystem.sendNavigationEvents);
		Run(30);
		Assert.True(credits._eventSystem.sendNavigationEvents);
		// This close loads the menu scene, seen as the white transition, and skips the fade-out
		// sequence.
		Assert.True(loader._whiteTransitionIn.gameObject.activeSelf, "the menu scene is loading");
		Assert.False(credits._fadeOutSequence.activeSelf);
	}

	[Fact]
	public void CreditsTableRowsBecomeSectionsAndNames()
	{
		ScrollingCredits credits = Inactive("Credits").AddComponent<ScrollingCredits>();
		credits._credits = new List<ScrollingCredits.CreditSection>();
		// Worked rows: "Orphan" precedes any section and is dropped; tabs are trimmed, so a cell
		// of only "\t" adds nothing; "%newline" adds an empty name; an empty first cell continues
		// the section with "Bob"; "Music" opens the second section.
		credits.PopulateCredits(new List<List<string>>
		{
			new List<string> { "", "Orphan" },
			new List<string> { "Art\t", "Ada\t", "\t" },
			new List<string> { "%newline" },
			new List<string> { "", "Bob" },
			new List<string> { "Music", "Cy" },
		});
		Assert.Equal(2, credits._credits.Count);
		Assert.Equal("Art", credits._credits[0].sectionName);
		Assert.Equal(new[] { "Ada", "", "Bob" }, credits._credits[0].names);
		Assert.Equal(new[] { "Cy" }, credits._credits[1].names);
	}

	[Fact]
	public void ImageVideoShowsFramesByTimeSkipsToItsFadeOnAButtonAndGivesInputBack()
	{
		string data = Path.Combine(PersistentPath, "data");
		Directory.CreateDirectory(Path.Combine(data, "Resources", "Intro"));
		// The "D2" format names the 48 empty files frame00 to frame47.
		for (int i = 0; i < 48; i++) File.WriteAllText(Path.Combine(data, "Resources", "Intro", "frame" + i.ToString("D2") + ".png"), "");
		Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
		CopyTree(Path.Combine(DataPath, "StreamingAssets"), Path.Combine(data, "StreamingAssets"));
		CopyTree(Path.Combine(DataPath, "Rewired"), Path.Combine(data, "Rewired"));
		// SetPaths replaces the data path EngineTest set, so the shipped StreamingAssets and
		// Rewired folders are copied in first.
		Application.SetPaths(data, PersistentPath);
		Scene();

		GameObject go = Inactive("Video");
		SpriteRenderer screen = go.AddComponent<SpriteRenderer>();
		AudioSource sound = go.AddComponent<AudioSource>();
		PlayVideoFromImages video = go.AddComponent<PlayVideoFromImages>();
		video._folderName = "Intro";
		video._fadeTime = 0.5f;
		go.SetActive(true);
		Run(31);
		Assert.Equal("frame12", screen.sprite.name);
		Assert.False(GameUtil.Input.enabled);
		// Space skips to the fade: the frame stays frame12, and 15 frames (about 0.25 s of the 0.5
		// s fade) leave alpha and volume near half.
		Press(KeyCode.Space);
		Run(15);
		Assert.Equal("frame12", screen.sprite.name);
		Assert.InRange(screen.color.a, 0.3f, 0.7f);
		Assert.InRange(sound.volume, 0.3f, 0.7f);
		Run(20);
		// Unity's overloaded == makes a destroyed component equal null.
		Assert.True(video == null);
		Assert.True(GameUtil.Input.enabled);
	}

	static void CopyTree(string from, string to)
	{
		Directory.CreateDirectory(to);
		// File.Copy without overwrite needs absent targets, which holds in the newly made folder.
		foreach (string dir in Directory.GetDirectories(from)) CopyTree(dir, Path.Combine(to, Path.GetFileName(dir)));
		foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
	}

	[Fact]
	public void MovieFadesOutWhenItEndsAndInputSkipsItOnlyAfterTheDelay()
	{
		Scene();
		MovieTexture movie = new MovieTexture();
		movie.duration = 2f;
		Material material = new Material(Shader.Find("Video"));
		material.mainTexture = movie;
		MeshRenderer screen = Inactive("Screen").AddComponent<MeshRenderer>();
		screen.sharedMaterial = material;
		GameObject go = Inactive("Video");
		PlayVideoOnEnable video = go.AddComponent<PlayVideoOnEnable>();
		video._movieTexture = screen;
		video._fadeTime = 0.5f;
		GameObject music = Inactive("VideoMusic");
		music.AddComponent<AudioSource>();
		video._music = music.AddComponent<ManagedMusic>();
		// The private default material is set by reflection to the one carrying the test movie.
		typeof(PlayVideoOnEnable).GetField("_defaultVideoMaterial", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(video, material);
		go.SetActive(true);
		Assert.True(movie.isPlaying);
		Run(2);
		Assert.True(screen.gameObject.activeSelf);
		// Space pressed 2 frames in does nothing before the skip delay; about 2.2 s in, the 2 s
		// movie has ended and is fading, and 30 frames later the 0.5 s fade has deactivated the
		// object.
		Press(KeyCode.Space);
		Run(100);
		Assert.True(go.activeSelf);
		Run(30);
		Assert.InRange(screen.sharedMaterial.GetColor("_ColorMult").a, 0.2f, 0.8f);
		Run(30);
		Assert.False(go.activeSelf);

		// Re-enabling restarts the movie at alpha 1; a later Space stops it, and the fade
		// deactivates the object within 40 frames.
		go.SetActive(true);
		Assert.True(movie.isPlaying);
		Assert.Equal(1f, screen.sharedMaterial.GetColor("_ColorMult").a);
		Run(200);
		Press(KeyCode.Space);
		Assert.False(movie.isPlaying);
		Run(40);
		Assert.False(go.activeSelf);
	}
}
