using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

/// Job 17 (audio) and the co-op player count. Each test starts from a boot scene holding the Rewired
/// input manager and GameStartup, which publishes the mixer groups.
public class AudioTests : EngineTest
{
	readonly AudioMixerGroup _sfx, _music, _subtitle;

	public AudioTests()
	{
		GameUtil._playerInput = null;
		EngineLoop.SceneBuilder = null;
		New("RewiredInputManager").tag = "RewiredInputManager";
		GameObject.FindGameObjectWithTag("RewiredInputManager").AddComponent<InputManager>();
		AudioMixer mixer = new AudioMixer();
		GameObject boot = New("GameStartup", null, false);
		GameStartup startup = boot.AddComponent<GameStartup>();
		startup._audioSFX = _sfx = mixer.AddGroup("SFX");
		startup._audioMusic = _music = mixer.AddGroup("Music");
		startup._audioSubtitle = _subtitle = mixer.AddGroup("Subtitle");
		startup._audioAmbience = mixer.AddGroup("Ambience");
		boot.SetActive(true);
	}

	public override void Dispose() { EngineLoop.SceneBuilder = null; base.Dispose(); }

	static GameObject New(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

	static AudioManager.Sound Sound(string name, float seconds, bool loop = false, float cooldown = 0f)
	{
		return new AudioManager.Sound { _name = name, _clips = new[] { Clip(name.ToLower(), seconds) }, _loop = loop, _cooldown = cooldown };
	}

	static string Playing(Component c)
	{
		return string.Join(",", c.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n));
	}

	static LevelLoader Loader()
	{
		GameObject go = New("LevelLoader", null, false);
		LevelLoader loader = go.AddComponent<LevelLoader>();
		loader._whiteScreen = New("WhiteScreen", go, false);
		loader._whiteTransitionIn = New("WhiteIn", go, false).AddComponent<FadeEverything>();
		loader._whiteTransitionOut = New("WhiteOut", go, false).AddComponent<FadeEverything>();
		go.SetActive(true);
		return loader;
	}

	[Fact]
	public void SoundPartsPlayTheirClipsThroughTheObjectsAudioManagerOnTheSfxGroup()
	{
		GameObject monster = New("Monster", null, false);
		monster.AddComponent<Rigidbody2D>().gravityScale = 0f;
		AudioManager audio = New("Audio", monster).AddComponent<AudioManager>();
		audio._sounds = new[] { Sound("Spawn", 1f), Sound("Hit", 0.2f) };
		PlaySoundOnEnable spawn = New("SpawnSound", monster).AddComponent<PlaySoundOnEnable>();
		spawn._soundName = "Spawn";
		spawn._audioManager = audio;
		GameObject hitbox = New("Hitbox", monster);
		hitbox.AddComponent<BoxCollider2D>().isTrigger = true;
		hitbox.AddComponent<SoundOnCollide>()._soundName = "Hit";
		monster.SetActive(true);
		Run(1);
		Assert.Equal("spawn", Playing(audio));
		Assert.Same(_sfx, audio.GetComponent<AudioSource>().outputAudioMixerGroup);

		GameObject wall = New("Wall");
		wall.AddComponent<BoxCollider2D>();
		Run(2);
		Assert.Equal("hit,spawn", Playing(audio));
		wall.transform.position = new Vector3(50f, 0f, 0f);
		Run(20);
		wall.transform.position = Vector3.zero;
		Run(2);
		Assert.Equal("spawn", Playing(audio)); // one collide sound per enable
	}

	[Fact]
	public void LoopsPlayOnceUntilStoppedAndSwapsCooldownsAndInactiveManagersHoldTheirRules()
	{
		GameObject root = New("Monster");
		Rigidbody2D body = root.AddComponent<Rigidbody2D>();
		body.gravityScale = 0f;
		AudioManager audio = New("Audio", root).AddComponent<AudioManager>();
		audio._sounds = new[] { Sound("Move", 0.5f, true), Sound("Step", 0.3f), Sound("Grass", 0.3f), Sound("Hit", 0.3f, false, 0.2f) };
		PlaySoundWhenMoving moving = New("MoveSound", root).AddComponent<PlaySoundWhenMoving>();
		moving._soundName = "Move";
		moving._audioManager = audio;
		moving._rigidbody = body;
		moving._movementTreshold = 0.5f;
		body.velocity = new Vector2(3f, 0f);
		Run(60);
		Assert.Equal("move", Playing(audio));
		body.velocity = Vector2.zero;
		Run(2);
		Assert.Equal("", Playing(audio));

		GameObject swap = New("OnGrass", root, false);
		ChangeDynamicSound change = swap.AddComponent<ChangeDynamicSound>();
		change._audioManager = audio;
		change._requestedSound = "Step";
		change._playedSound = "Grass";
		swap.SetActive(true);
		audio.PlaySound("Step");
		Assert.Equal("grass", Playing(audio));
		swap.SetActive(false);
		audio.PlaySound("Step");
		Assert.Equal("grass,step", Playing(audio));
		Run(30);

		AudioManager other = New("Other").AddComponent<AudioManager>();
		other._sounds = audio._sounds;
		audio.PlaySound("Hit");
		other.PlaySound("Hit");
		Assert.Equal("hit", Playing(audio) + Playing(other));
		Run(15);
		other.PlaySound("Hit");
		Assert.Equal("hit", Playing(other));

		audio.gameObject.SetActive(false);
		Assert.Equal("", Playing(audio));
		audio.PlaySound("Step");
		audio.gameObject.SetActive(true);
		Assert.Equal("", Playing(audio));
	}

	[Fact]
	public void MusicChangesTrackWithTheLevelByCrossfading()
	{
		GameObject player = New("Player");
		player.tag = "Player";
		player.AddComponent<Rigidbody2D>().gravityScale = 0f;
		CharacterScene.AddPawn(player, 100f, PawnType.PAWN_PLAYER);
		player.AddComponent<BehaviourManager>();
		GameObject rig = New("CameraRig", null, false);
		GameObject cam = New("MainCamera", rig);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<tk2dCamera>();
		rig.AddComponent<CameraContoller>();
		Loader();
		rig.SetActive(true);
		GameObject manager = New("MusicManager");
		manager.tag = "MusicManager";
		manager.AddComponent<MusicManager>();
		foreach (GameObject go in new[] { player, rig, manager }) Object.DontDestroyOnLoad(go);
		AudioSource[] tracks = new AudioSource[2];
		EngineLoop.SceneBuilder = scene =>
		{
			int n = scene.name == "R1_Prototype" ? 0 : 1;
			GameObject level = New(scene.name);
			if (scene.name == "R3_Prototype") return;
			level.AddComponent<LevelSettings>(); // a level with no music of its own
			GameObject music = New("Music", level, false);
			tracks[n] = music.AddComponent<AudioSource>();
			tracks[n].clip = Clip("theme" + n, 5f);
			tracks[n].loop = true;
			tracks[n].volume = 0.8f;
			music.AddComponent<ManagedMusic>()._crossfadeTime = 1f;
			music.SetActive(true);
		};

		SceneManager.LoadSceneAsync("R1_Prototype", LoadSceneMode.Additive);
		Run(70);
		Assert.True(tracks[0].isPlaying);
		Assert.Same(manager.transform, tracks[0].transform.parent);
		Assert.Same(_music, tracks[0].outputAudioMixerGroup);
		Assert.Equal(0.8f, tracks[0].volume, 2);

		SceneManager.UnloadSceneAsync("R1_Prototype");
		SceneManager.LoadSceneAsync("R2_Prototype", LoadSceneMode.Additive);
		Run(30);
		Assert.True(tracks[0].isPlaying && tracks[1].isPlaying);
		Assert.InRange(tracks[0].volume, 0.1f, 0.7f);
		Assert.InRange(tracks[1].volume, 0.1f, 0.7f);
		Run(60);
		Assert.True(tracks[0] == null); // its level is gone, so the faded track goes with it
		Assert.True(tracks[1].isPlaying);
		Assert.Equal(0.8f, tracks[1].volume, 2);

		SceneManager.UnloadSceneAsync("R2_Prototype");
		SceneManager.LoadSceneAsync("R3_Prototype", LoadSceneMode.Additive);
		Run(90);
		Assert.True(tracks[1] == null); // the level change stops the music of the level left
	}

	[Fact]
	public void AFinishedTrackHandsItsLayerBackToTheDefaultLoopAndAZeroFadeCutsAtOnce()
	{
		Loader();
		GameObject manager = New("MusicManager");
		manager.tag = "MusicManager";
		manager.AddComponent<MusicManager>();
		GameObject level = New("Level");
		ManagedMusic Track(string name, float seconds, bool loop, float fade)
		{
			GameObject go = New(name, level, false);
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = Clip(name, seconds);
			source.loop = loop;
			ManagedMusic music = go.AddComponent<ManagedMusic>();
			music._crossfadeTime = fade;
			return music;
		}
		ManagedMusic ambient = Track("ambient", 5f, true, 0f);
		ManagedMusic jingle = Track("jingle", 1f, false, 0f);
		GameObject setter = New("SetDefault", null, false);
		setter.AddComponent<SetDefaultMusicLoop>()._defaultMusic = ambient;
		setter.SetActive(true);
		Run(2);
		Assert.True(ambient.GetComponent<AudioSource>().isPlaying);

		jingle.gameObject.SetActive(true);
		Run(2);
		Assert.False(ambient.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(1f, jingle.GetComponent<AudioSource>().volume);
		Run(70);
		Assert.True(ambient.GetComponent<AudioSource>().isPlaying);
		Assert.False(jingle.gameObject.activeSelf);
	}

	[Fact]
	public void AVoiceOverPlayedOncePerRunDoesNotPlayTwiceAndQueuedLinesWaitTheirTurn()
	{
		Loader();
		GameObject box = New("Voiceover", null, false);
		AudioSource voice = New("Source", box).AddComponent<AudioSource>();
		VoiceoverManager manager = box.AddComponent<VoiceoverManager>();
		manager._subtitleText = New("Text", box).AddComponent<TMPro.TextMeshPro>();
		manager._subtitleFadeIn = New("FadeIn", box, false).AddComponent<FadeEverything>();
		manager._subtitleFadeOut = New("FadeOut", box, false).AddComponent<FadeEverything>();
		manager._speakingHighlights = new GameObject[0];
		manager._highlightsBasicFadeIn = New("HighlightIn", box, false);
		manager._highlightsBasicFadeOut = New("HighlightOut", box, false);
		manager._trapezohedronAudioMixerGroup = _subtitle;
		box.SetActive(true);

		GameObject room = New("Room", null, false);
		PlayVoiceover once = New("Intro", room).AddComponent<PlayVoiceover>();
		once._voiceoverClip = Clip("VO_Intro", 1f);
		once._playRule = VoiceoverPlayRule.PLAY_ONCE_PER_RUN;
		PlayVoiceover every = New("Every", room).AddComponent<PlayVoiceover>();
		every._voiceoverClip = Clip("VO_Every", 0.5f);
		every._flagOverrides = new PlayVoiceover.FlagVoiceoverOverride[0];
		once._flagOverrides = every._flagOverrides;
		room.SetActive(true);
		Run(1);
		Assert.Equal("VO_Intro", voice.clip.name);
		Assert.Same(_subtitle, voice.outputAudioMixerGroup);
		Assert.Equal("VO_Intro", manager._subtitleText.text);
		Run(70);
		Assert.Equal("VO_Every", voice.clip.name); // queued behind the first line
		Run(40);
		room.SetActive(false);
		room.SetActive(true);
		Run(120);
		Assert.Equal(new[] { "VO_Intro", "VO_Every", "VO_Every" }, manager.voiceoverHistory.ToArray());
		Assert.False(voice.isPlaying);

		GameObject subtitle = New("Subtitle", null, false);
		subtitle.AddComponent<PlaySubtitle>()._subtitleKey = "SUB_Door";
		subtitle.SetActive(true);
		Assert.Equal("SUB_Door", manager._subtitleText.text);
		subtitle.SetActive(false); // cut while showing, so the next line needs no queue
		manager.PlayVoiceover(Clip("VO_Late", 1f), false, false);
		Assert.Equal("VO_Late", voice.clip.name);
	}

	[Fact]
	public void DisableAudioFadesTheMasterVolumeOutAndBringsItBack()
	{
		_music.audioMixer.SetFloat("MasterVolume", SaveOptions.ConvertAudioFloatToVolume(0.5f));
		GameObject go = New("Fade", null, false);
		go.AddComponent<DisableAudio>();
		go.SetActive(true);
		float db;
		Run(100);
		_music.audioMixer.GetFloat("MasterVolume", out db);
		Assert.Equal(-80f, db, 2);
		go.SetActive(false);
		Run(20);
		_music.audioMixer.GetFloat("MasterVolume", out db);
		Assert.InRange(SaveOptions.ConvertAudioVolumeToFloat(db), 0.1f, 0.4f);
		Run(40);
		_music.audioMixer.GetFloat("MasterVolume", out db);
		Assert.Equal(0.5f, SaveOptions.ConvertAudioVolumeToFloat(db), 3);
	}

	[Fact]
	public void AWaterfallIsLouderAndPannedAsThePlayerComesClose()
	{
		GameObject player = New("Player");
		player.tag = "Player";
		player.transform.position = new Vector3(3f, 0f, 0f);
		GameObject fall = New("Waterfall");
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-1f, -5f, 0f), new Vector3(1f, 5f, 0f) };
		fall.AddComponent<MeshFilter>().sharedMesh = mesh;
		fall.AddComponent<MeshRenderer>();
		fall.transform.position = new Vector3(10f, 0f, 0f);
		WaterfallAudioManager audio = New("WaterfallAudio").AddComponent<WaterfallAudioManager>();
		audio._audioClip = Clip("water", 3f);
		audio._minDistance = 2f;
		audio._maxDistance = 10f;
		audio._maxVolume = 1f;
		audio.AddGameObject(fall);
		AudioSource source = audio.GetComponent<AudioSource>();
		Run(1);
		Assert.Equal(0.5f, source.volume, 3); // 6 units from its edge: half way
		Assert.Equal(0.7f, source.panStereo, 3);
		player.transform.position = new Vector3(10f, 3f, 0f);
		Run(1);
		Assert.Equal(1f, source.volume, 3);
		audio.RemoveGameObject(fall);
		player.transform.position = new Vector3(100f, 0f, 0f);
		Run(1);
		Assert.Equal(1f, source.volume, 3);
	}

	[Fact]
	public void ASecondPlayerJoiningIsCountedAndBroughtBackWhenLeftBehind()
	{
		int told = -1;
		System.Action<int> listener = n => told = n;
		GameUtil.NumberPlayerChanged += listener;
		try
		{
			New("Main").tag = "Player";
			GameObject second = New("Player2", null, false);
			second.AddComponent<Rigidbody2D>().gravityScale = 0f;
			second.AddComponent<AdditionalPlayer>()._id = 0;
			second.transform.position = new Vector3(100f, 0f, 0f);
			second.SetActive(true);
			Assert.Equal(1, GameUtil.nbAdditionalPlayer);
			Assert.Equal(1, told);
			Assert.Same(second, GameUtil.GetAdditionalPlayerByPlayerId(0));
			Run(2);
			Assert.True(second.transform.position.magnitude < 1f);
			Object.Destroy(second);
			Run(1);
			Assert.Equal(0, GameUtil.nbAdditionalPlayer);
			Assert.Equal(0, told);
		}
		finally { GameUtil.NumberPlayerChanged -= listener; }
	}
}
