/*
 * Drives the game's audio components through the engine loop and checks which clips play, on which
 * mixer group and at what volume: sound parts set off by enabling, collision, movement and damage,
 * music that changes with the level, voice-over queueing, master-volume fades, distance-based
 * waterfall audio, and a co-op player joining. The constructor builds the boot objects each test
 * starts from and keeps the three mixer groups it gives GameStartup, so tests can compare a
 * source's output group with them by reference. Objects are mostly created inactive, wired, then
 * activated, because activation runs their enable logic. Playing turns an object's playing sources
 * into a sorted list of clip names, so assertions do not depend on source order.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

/// Job 17 (audio) and a co-op player joining. Each test starts from a boot scene holding the Rewired
/// input manager and GameStartup, which publishes the mixer groups.
public class AudioTests : EngineTest
{
	/// <summary>
	/// Kept so assertions can use Assert.Same against the group a component sent its AudioSource
	/// to.
	/// </summary>
	readonly AudioMixerGroup _sfx, _music, _subtitle;

	public AudioTests()
	{
		// The input manager is tagged so code that looks it up by tag can find it.
		New("RewiredInputManager").AddComponent<InputManager>().tag = "RewiredInputManager";
		AudioMixer mixer = new AudioMixer();
		// GameStartup is created inactive so its three group fields are set before SetActive(true)
		// below runs its Awake and OnEnable.
		GameStartup startup = New("GameStartup", null, false).AddComponent<GameStartup>();
		startup._audioSFX = _sfx = mixer.AddGroup("SFX");
		startup._audioMusic = _music = mixer.AddGroup("Music");
		startup._audioSubtitle = _subtitle = mixer.AddGroup("Subtitle");
		startup.gameObject.SetActive(true);
	}

	/// <summary>
	/// Activity is set before parenting, so a child made with active true still does nothing until
	/// its parent is active too.
	/// </summary>
	internal static GameObject New(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Wires the loader's white screen and its two fade transitions while the object is inactive,
	/// for tests whose components reach the loader.
	/// </summary>
	internal static void Loader()
	{
		GameObject go = New("LevelLoader", null, false);
		LevelLoader loader = go.AddComponent<LevelLoader>();
		loader._whiteScreen = New("WhiteScreen", go, false);
		loader._whiteTransitionIn = New("WhiteIn", go, false).AddComponent<FadeEverything>();
		loader._whiteTransitionOut = New("WhiteOut", go, false).AddComponent<FadeEverything>();
		go.SetActive(true);
	}

	/// <summary>
	/// Mono, not streamed, 44100 samples per second, so a clip holds 44100 × seconds samples: 0.2 s
	/// gives 8820. The clip's name is what Playing reports.
	/// </summary>
	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

	/// <summary>
	/// The clip takes the lowercased sound name, so a sound registered as "Spawn" shows up as
	/// "spawn" in Playing.
	/// </summary>
	static AudioManager.Sound Sound(string name, float seconds, bool loop = false) { return new AudioManager.Sound { _name = name, _clips = new[] { Clip(name.ToLower(), seconds) }, _loop = loop }; }

	/// <summary>
	/// With hit and spawn both playing this returns "hit,spawn"; with nothing playing it returns
	/// the empty string.
	/// </summary>
	static string Playing(Component c) { return string.Join(",", c.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n)); }

	/// <summary>
	/// Tagged so the lookup by the MusicManager tag in the music test finds it.
	/// </summary>
	static void MusicManager() { GameObject go = New("MusicManager"); go.tag = "MusicManager"; go.AddComponent<MusicManager>(); }

	/// <summary>
	/// Each track gets volume 0.8, the level the music test expects a track to settle at after a
	/// fade. The object stays inactive so the crossfade time is set before ManagedMusic is enabled.
	/// </summary>
	static ManagedMusic Music(string name, GameObject level, float seconds, bool loop, float fade)
	{
		AudioSource source = New(name, level, false).AddComponent<AudioSource>();
		source.clip = Clip(name, seconds); source.loop = loop; source.volume = 0.8f;
		ManagedMusic music = source.gameObject.AddComponent<ManagedMusic>();
		music._crossfadeTime = fade;
		return music;
	}

	[Fact]
	public void SoundPartsPlayTheirClipsThroughTheObjectsAudioManagerOnTheSfxGroup()
	{
		// The monster stays inactive until every part is wired, so enabling it is what sets off
		// the spawn sound.
		GameObject monster = New("Monster", null, false);
		// Zero gravity keeps the body at the origin, where the wall will overlap the hitbox.
		monster.AddComponent<Rigidbody2D>().gravityScale = 0f;
		AudioManager audio = New("Audio", monster).AddComponent<AudioManager>();
		audio._sounds = new[] { Sound("Spawn", 1f), Sound("Hit", 0.2f) };
		PlaySoundOnEnable spawn = New("SpawnSound", monster).AddComponent<PlaySoundOnEnable>();
		spawn._soundName = "Spawn"; spawn._audioManager = audio;
		GameObject hitbox = New("Hitbox", monster);
		hitbox.AddComponent<BoxCollider2D>().isTrigger = true;
		hitbox.AddComponent<SoundOnCollide>()._soundName = "Hit";
		monster.SetActive(true);
		Run(1);
		Assert.Equal("spawn", Playing(audio));
		Assert.Same(_sfx, audio.GetComponent<AudioSource>().outputAudioMixerGroup);

		GameObject wall = New("Wall");
		// The wall at the origin overlaps the trigger hitbox, and two frames let the physics step
		// report the contact.
		wall.AddComponent<BoxCollider2D>(); Run(2);
		Assert.Equal("hit,spawn", Playing(audio));
		// Moving the wall 50 units away ends the contact, and twenty frames let the 0.2-second hit
		// clip end. Moving it back makes a second contact.
		wall.transform.position = new Vector3(50f, 0f, 0f); Run(20);
		wall.transform.position = Vector3.zero; Run(2);
		Assert.Equal("spawn", Playing(audio)); // one collide sound per enable
		// Toggling the hitbox is what lets it play its collide sound again.
		hitbox.SetActive(false); hitbox.SetActive(true); Run(2);
		Assert.Equal("hit,spawn", Playing(audio));
	}

	[Fact]
	public void LoopsPlayOnceUntilStoppedSwapsComeBackAndHurtSoundsKeepTheirCooldown()
	{
		GameObject root = New("Monster");
		Rigidbody2D body = root.AddComponent<Rigidbody2D>(); body.gravityScale = 0f;
		Pawn pawn = CharacterScene.AddPawn(root, 100f, PawnType.PAWN_MISC);
		AudioManager audio = New("Audio", root).AddComponent<AudioManager>();
		// Move loops; the others play once, and their lengths matter for the timing below.
		audio._sounds = new[] { Sound("Move", 0.5f, true), Sound("Step", 0.3f), Sound("Grass", 0.3f), Sound("Hurt", 0.1f) };
		PlaySoundWhenMoving moving = New("MoveSound", root).AddComponent<PlaySoundWhenMoving>();
		moving._soundName = "Move"; moving._audioManager = audio; moving._rigidbody = body; moving._movementTreshold = 0.5f;
		// A speed of 3 is above the 0.5 threshold, so the looping move sound is expected to keep
		// playing through 60 frames.
		body.velocity = new Vector2(3f, 0f); Run(60);
		Assert.Equal("move", Playing(audio));
		body.velocity = Vector2.zero; Run(2);
		Assert.Equal("", Playing(audio));

		ChangeDynamicSound change = New("OnGrass", root, false).AddComponent<ChangeDynamicSound>();
		change._audioManager = audio; change._requestedSound = "Step"; change._playedSound = "Grass";
		// While ChangeDynamicSound is enabled, asking for Step plays Grass instead, and it starts
		// with no frame run.
		change.gameObject.SetActive(true); audio.PlaySound("Step");
		Assert.Equal("grass", Playing(audio));
		// Once it is disabled, Step plays as itself, and Grass is still playing because no frame
		// has run since it started.
		change.gameObject.SetActive(false); audio.PlaySound("Step");
		Assert.Equal("grass,step", Playing(audio));
		audio.gameObject.SetActive(false); // stops its sounds, and plays none while inactive
		// The request made while the manager is inactive is expected to have no effect after
		// reactivation.
		audio.PlaySound("Step"); audio.gameObject.SetActive(true);
		Assert.Equal("", Playing(audio));

		PlaySoundWhenDamaged hurt = New("HurtSound", root, false).AddComponent<PlaySoundWhenDamaged>();
		// Wired while inactive so the pawn and sound name are set before the component is enabled.
		hurt._audioManager = audio; hurt._pawn = pawn; hurt.sound = "Hurt";
		hurt.gameObject.SetActive(true);
		pawn.health -= 10f; Run(10); pawn.health -= 10f;
		Assert.Equal("", Playing(audio)); // the first hit's sound is over and the second is too soon
		// After 60 more frames the cooldown has passed, so a third drop in health plays Hurt
		// again.
		Run(60); pawn.health -= 10f;
		Assert.Equal("hurt", Playing(audio));
	}

	[Fact]
	public void MusicChangesTrackWithTheLevelByCrossfading()
	{
		// The boot scene's player, camera rig and loader, which a level's LevelSettings reports to.
		GameObject player = New("Player"), rig = New("CameraRig", null, false), cam = New("MainCamera", rig);
		// The tags are how level code finds the player and the main camera.
		player.tag = "Player"; cam.tag = "MainCamera";
		player.AddComponent<Rigidbody2D>().gravityScale = 0f;
		CharacterScene.AddPawn(player, 100f, PawnType.PAWN_PLAYER);
		player.AddComponent<BehaviourManager>();
		cam.AddComponent<Camera>(); cam.AddComponent<tk2dCamera>();
		rig.AddComponent<CameraContoller>();
		Loader(); rig.SetActive(true);
		MusicManager();
		GameObject manager = GameObject.FindGameObjectWithTag("MusicManager");
		// These must survive the additive loads and unloads; the music manager also holds the
		// tracks it takes over.
		foreach (GameObject go in new[] { player, rig, manager }) Object.DontDestroyOnLoad(go);
		AudioSource[] tracks = new AudioSource[2];
		// The engine loop calls this for each scene it loads. Every level gets LevelSettings;
		// R3_Prototype gets nothing else, R1_Prototype builds track 0 and any other name builds
		// track 1. The tracks array is captured, so the test can read sources built later.
		EngineLoop.SceneBuilder = scene =>
		{
			GameObject level = New(scene.name);
			level.AddComponent<LevelSettings>();
			if (scene.name == "R3_Prototype") return; // a level with no music of its own
			int n = scene.name == "R1_Prototype" ? 0 : 1;
			// Five-second looping tracks with a one-second crossfade.
			tracks[n] = Music("theme" + n, level, 5f, true, 1f).GetComponent<AudioSource>();
			tracks[n].gameObject.SetActive(true);
		};

		SceneManager.LoadSceneAsync("R1_Prototype", LoadSceneMode.Additive); Run(70);
		Assert.True(tracks[0].isPlaying);
		// The track is expected to be moved under the music manager, so it no longer hangs from
		// its level object.
		Assert.Same(manager.transform, tracks[0].transform.parent);
		Assert.Same(_music, tracks[0].outputAudioMixerGroup);
		Assert.Equal(0.8f, tracks[0].volume, 2);

		// The unload and load are issued together, so the R1 track fades out while the R2 track
		// fades in.
		SceneManager.UnloadSceneAsync("R1_Prototype");
		SceneManager.LoadSceneAsync("R2_Prototype", LoadSceneMode.Additive);
		Run(30); // crossfading
		Assert.True(tracks[0].isPlaying && tracks[1].isPlaying);
		// During the fade both are expected partway between silence and their 0.8 level.
		Assert.InRange(tracks[0].volume, 0.1f, 0.7f);
		Assert.InRange(tracks[1].volume, 0.1f, 0.7f);
		Run(60);
		Assert.True(tracks[0] == null); // its level is gone, so the faded track goes with it
		Assert.Equal(0.8f, tracks[1].volume, 2);

		SceneManager.UnloadSceneAsync("R2_Prototype");
		// R3_Prototype builds no track, so nothing replaces the R2 music.
		SceneManager.LoadSceneAsync("R3_Prototype", LoadSceneMode.Additive); Run(90);
		Assert.True(tracks[1] == null); // the level change stops the music of the level left
	}

	[Fact]
	public void AFinishedTrackHandsItsLayerBackToTheDefaultLoopAndAZeroFadeCutsAtOnce()
	{
		Loader(); MusicManager();
		GameObject level = New("Level");
		// Both have a zero crossfade: a five-second looping ambient bed and a one-second jingle
		// that does not loop.
		ManagedMusic ambient = Music("ambient", level, 5f, true, 0f), jingle = Music("jingle", level, 1f, false, 0f);
		SetDefaultMusicLoop setter = New("SetDefault", null, false).AddComponent<SetDefaultMusicLoop>();
		// The setter is wired before it is enabled; two frames later the ambient loop is expected
		// to be playing.
		setter._defaultMusic = ambient; setter.gameObject.SetActive(true); Run(2);
		Assert.True(ambient.GetComponent<AudioSource>().isPlaying);

		// With a zero fade, the jingle is expected to cut the ambient at once and start at its
		// full 0.8 volume.
		jingle.gameObject.SetActive(true); Run(2);
		Assert.False(ambient.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0.8f, jingle.GetComponent<AudioSource>().volume);
		// Seventy frames outlast the one-second jingle; the ambient loop is expected back and the
		// jingle's object switched off.
		Run(70);
		Assert.True(ambient.GetComponent<AudioSource>().isPlaying);
		Assert.False(jingle.gameObject.activeSelf);
	}

	[Fact]
	public void AVoiceOverPlayedOncePerRunDoesNotPlayTwiceAndQueuedLinesWaitTheirTurn()
	{
		Loader();
		GameObject box = New("Voiceover", null, false);
		// Each voice line is expected to play on this AudioSource.
		AudioSource voice = New("Source", box).AddComponent<AudioSource>();
		VoiceoverManager manager = box.AddComponent<VoiceoverManager>();
		manager._subtitleText = New("Text", box).AddComponent<TMPro.TextMeshPro>();
		manager._subtitleFadeIn = New("FadeIn", box, false).AddComponent<FadeEverything>();
		manager._subtitleFadeOut = New("FadeOut", box, false).AddComponent<FadeEverything>();
		manager._highlightsBasicFadeIn = New("HighlightIn", box, false);
		manager._highlightsBasicFadeOut = New("HighlightOut", box, false);
		// There are no speaking highlights, and lines go to the subtitle group kept by the
		// constructor.
		manager._speakingHighlights = new GameObject[0]; manager._trapezohedronAudioMixerGroup = _subtitle;
		box.SetActive(true);

		GameObject room = New("Room", null, false);
		// Intro plays once per run; Every keeps the default rule. Both ask to play when the room
		// is enabled.
		PlayVoiceover once = New("Intro", room).AddComponent<PlayVoiceover>(), every = New("Every", room).AddComponent<PlayVoiceover>();
		once._voiceoverClip = Clip("VO_Intro", 1f);
		once._playRule = VoiceoverPlayRule.PLAY_ONCE_PER_RUN;
		every._voiceoverClip = Clip("VO_Every", 0.5f);
		once._flagOverrides = every._flagOverrides = new PlayVoiceover.FlagVoiceoverOverride[0];
		// Enabling the room asks for both lines at once, so the second one has to queue.
		room.SetActive(true);
		Run(1);
		Assert.Equal("VO_Intro", voice.clip.name);
		Assert.Same(_subtitle, voice.outputAudioMixerGroup);
		// The subtitle text is expected to show the clip's name as its key.
		Assert.Equal("VO_Intro", manager._subtitleText.text);
		Run(70);
		Assert.Equal("VO_Every", voice.clip.name); // queued behind the first line
		// The room is toggled after the queue has emptied, asking for both lines again. Only Every
		// is expected to play a second time, and the history records three lines in order.
		Run(40); room.SetActive(false); room.SetActive(true); Run(120);
		Assert.Equal(new[] { "VO_Intro", "VO_Every", "VO_Every" }, manager.voiceoverHistory.ToArray());
		Assert.False(voice.isPlaying);

		GameObject subtitle = New("Subtitle", null, false);
		// PlaySubtitle shows its key at once, with no voice clip.
		subtitle.AddComponent<PlaySubtitle>()._subtitleKey = "SUB_Door"; subtitle.SetActive(true);
		Assert.Equal("SUB_Door", manager._subtitleText.text);
		subtitle.SetActive(false); // cut while showing, so the next line needs no queue
		// A line asked for right after the subtitle was cut is expected to take the source at
		// once.
		manager.PlayVoiceover(Clip("VO_Late", 1f), false, false);
		Assert.Equal("VO_Late", voice.clip.name);
	}

	[Fact]
	public void TheVoiceOverBoxFrameScalesToTheSubtitlesHeight()
	{
		tk2dSpriteCollectionData frames = New("Frames").AddComponent<tk2dSpriteCollectionData>();
		// One sprite definition whose bounds data holds two vectors.
		frames.spriteDefinitions = new[] { new tk2dSpriteDefinition { boundsData = new[] { Vector3.zero, new Vector3(4f, 2f, 0f) } } };
		GameObject box = New("VOBox", null, false);
		TMPro.TextMeshPro text = New("Subtitle", box).AddComponent<TMPro.TextMeshPro>();
		text.fontSize = 72f; text.text = "SUB_Door"; // one line 7.2 high
		tk2dSprite frame = New("Frame", box).AddComponent<tk2dSprite>();
		frame.SetSprite(frames, 0);
		VODialogBox dialog = box.AddComponent<VODialogBox>();
		// The expected scale works out as 7.2 / (2 − 0.5) = 4.8.
		dialog._text = text; dialog._elementsToScale = new[] { frame }; dialog._margin = 0.5f;
		box.SetActive(true); Run(2);
		Assert.Equal(4.8f, frame.scale.y, 3); // 7.2 over the frame's 2 less its 0.5 margin
	}

	[Fact]
	public void DisableAudioFadesTheMasterVolumeOutAndBringsItBack()
	{
		// The mixer behind the constructor's groups, which is the one GameStartup published.
		AudioMixer mixer = _music.audioMixer;
		float db;
		// The master starts at half volume, converted to decibels by the same helper the
		// assertions use to read it back.
		mixer.SetFloat("MasterVolume", SaveOptions.ConvertAudioFloatToVolume(0.5f));
		GameObject go = New("Fade");
		// After 100 frames with DisableAudio enabled, the master is expected at −80 dB.
		go.AddComponent<DisableAudio>(); Run(100);
		mixer.GetFloat("MasterVolume", out db);
		Assert.Equal(-80f, db, 2);
		// Disabling it starts the fade back, and after 20 frames it is partway.
		go.SetActive(false); Run(20);
		mixer.GetFloat("MasterVolume", out db);
		Assert.InRange(SaveOptions.ConvertAudioVolumeToFloat(db), 0.1f, 0.4f); // fading back in
		// After 40 more frames it is expected back at the 0.5 it started from, not at full volume.
		Run(40); mixer.GetFloat("MasterVolume", out db);
		Assert.Equal(0.5f, SaveOptions.ConvertAudioVolumeToFloat(db), 3);
	}

	[Fact]
	public void AWaterfallIsLouderAndPannedAsThePlayerComesClose()
	{
		GameObject player = New("Player"), fall = New("Waterfall");
		player.tag = "Player"; player.transform.position = new Vector3(3f, 0f, 0f);
		// The mesh spans x −1 to 1 and y −5 to 5, so placed at x 10 its edges are at x 9 and 11.
		fall.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-1f, -5f, 0f), new Vector3(1f, 5f, 0f) } };
		fall.AddComponent<MeshRenderer>();
		fall.transform.position = new Vector3(10f, 0f, 0f);
		WaterfallAudioManager audio = New("WaterfallAudio").AddComponent<WaterfallAudioManager>();
		audio._audioClip = Clip("water", 3f);
		audio._minDistance = 2f; audio._maxDistance = 10f; audio._maxVolume = 1f;
		// Registering the waterfall gives the manager an object to measure the player against; the
		// AudioSource sits on the manager's own object.
		audio.AddGameObject(fall);
		AudioSource source = audio.GetComponent<AudioSource>(); Run(1);
		Assert.Equal(0.5f, source.volume, 3); // 6 units from its edge: half way
		Assert.Equal(0.7f, source.panStereo, 3);
		// At (10, 3) the player is within the mesh's span, inside the 2-unit minimum distance, so
		// full volume is expected.
		player.transform.position = new Vector3(10f, 3f, 0f); Run(1);
		Assert.Equal(1f, source.volume, 3);
	}

	[Fact]
	public void ASecondPlayerJoiningIsCountedAndBroughtBackWhenLeftBehind()
	{
		// told starts at −1, so the assertions prove the event really fired.
		int told = -1;
		System.Action<int> listener = n => told = n;
		// GameUtil is static, so the listener is attached before activation raises the count and
		// is removed before the test ends.
		GameUtil.NumberPlayerChanged += listener;
		New("Main").tag = "Player";
		GameObject second = New("Player2", null, false);
		second.AddComponent<Rigidbody2D>().gravityScale = 0f;
		// Id 0 is the key GetAdditionalPlayerByPlayerId looks it up by.
		second.AddComponent<AdditionalPlayer>()._id = 0;
		// Placed 100 units from the main player at the origin before it is activated.
		second.transform.position = new Vector3(100f, 0f, 0f); second.SetActive(true);
		Assert.Equal(1, GameUtil.nbAdditionalPlayer);
		Assert.Equal(1, told);
		Assert.Same(second, GameUtil.GetAdditionalPlayerByPlayerId(0));
		Run(2);
		Assert.True(second.transform.position.magnitude < 1f); // left 100 units behind, so brought back
		// Destroy takes effect at the end of the frame, so one frame runs before the count is
		// checked.
		Object.Destroy(second); Run(1);
		GameUtil.NumberPlayerChanged -= listener;
		Assert.Equal(0, GameUtil.nbAdditionalPlayer);
		Assert.Equal(0, told);
	}
}
