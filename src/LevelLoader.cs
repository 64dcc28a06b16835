/*
 * Singleton that runs level changes as a two-phase load hidden behind a white transition.
 * CleanLoadLevel starts the in-transition and locks input. When the in-transition completes,
 * caches are cleared and EmptyScene is loaded; after a second static-cache purge, the target scene
 * is loaded additively. The new level's LevelSettings calls UpdateLevel, which refills the player
 * on a restart, positions the player, and starts WaitForGeneration. WaitForGeneration waits for
 * procedural generation, restores input and plays the out-transition before raising LevelReady.
 * The class also fades mixer volumes down and back up around loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityStandardAssets.ImageEffects;

public class LevelLoader : MonoBehaviour
{
	public GameObject _whiteScreen;
	public SequentiableBehaviour _whiteTransitionIn;
	public SequentiableBehaviour _whiteTransitionOut;

	[Space(6)]
	[Header("Parameters for sound ducking during loadings")]
	public float _duckingTime = 1.5f;
	/// <summary>
	/// _duckingTime * _updatesPerSecond gives the fade step count: the defaults give 150 steps,
	/// 0.01 s apart.
	/// </summary>
	public int _updatesPerSecond = 100;
	public bool _isDuckingSounds = false;
	public List<string> _parametersToDuck;

	private static LevelLoader _instance;
	private LevelSettings _currentLevel;
	private string _previousLevelName = string.Empty;
	private string _nextLevelName = string.Empty;
	private string _transitionName = string.Empty;
	/// <summary>
	/// False from CleanLoadLevel until WaitForGeneration finishes; while it is false, progression
	/// reports partial values.
	/// </summary>
	private bool _isLevelReady = true;
	/// <summary>
	/// _loadingOperation is the additive load of the target scene (the last 60% of progression);
	/// _forceLoadingOperation is the EmptyScene load (the first 40%).
	/// </summary>
	private AsyncOperation _loadingOperation;
	private AsyncOperation _forceLoadingOperation;
	private EventSystem _eventSystem;
	/// <summary>
	/// One captured volume per ducked parameter, at the same index as _parametersToDuck; the list
	/// is cleared only after a full fade-in.
	/// </summary>
	private List<float> _initialVolumes = new List<float>();
	private Coroutine _duckingCoroutine;

	/// <summary>
	/// Prevents locking twice: repeated CleanLoadLevel calls don't lock again, and
	/// WaitForGeneration re-enables input only when this is set.
	/// </summary>
	private bool _hasLockedInput = false;
	/// <summary>
	/// True from CleanLoadLevel until DeferredUnload ends; it sends TransitionCompleteIn to the
	/// EmptyScene phase instead of the additive load.
	/// </summary>
	private bool _loadEmptyScene = false;
	private bool _restoreWorld = false;
	/// <summary>
	/// Keeps Update from starting DeferredUnload again on every frame after the EmptyScene load is
	/// done.
	/// </summary>
	private bool _GC_CoroutineStarted = false;

	/// <summary>
	/// Highest progression value returned so far; the getter never returns less, so the bar never
	/// moves back.
	/// </summary>
	private float _lastDisplayedProgress = 0f;
	public ActionDelegate<System.Action> LevelChanged = new ActionDelegate<System.Action>();
	public ActionDelegate<System.Action> LeavingLevel = new ActionDelegate<System.Action>();
	public ActionDelegate<System.Action> LevelReady = new ActionDelegate<System.Action>();
	public ActionDelegate<System.Action> WorldRestored = new ActionDelegate<System.Action>();
	public ActionDelegate<System.Action<string>> LevelFinishedLoading = new ActionDelegate<System.Action<string>>();

	public static LevelLoader GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		// A second LevelLoader destroys its own object at once, so the first instance is the one
		// kept and made persistent.
		if (_instance != this && _instance != null)
		{
			DestroyImmediate(gameObject);
		}

		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}

		// The transitions' completion events drive the load: the end of the in-transition starts
		// the scene work, and the end of the out-transition hides the white screen.
		_whiteTransitionIn.SequenceCompleted += TransitionCompleteIn;
		_whiteTransitionOut.SequenceCompleted += TransitionCompleteOut;
	}

	IEnumerator WaitForGeneration()
	{
		// Waits one frame, then polls once per frame until the coordinator reports that generation
		// is finished.
		yield return null;
		while (!GenerationCoordinator.GetInstance().IsGenerationFinished())
		{
			yield return null;
		}

		yield return GenerationCoordinator.GetInstance().FinalizeGeneration();

		GenerationCoordinator.GetInstance().ClearCaches();

		yield return null;

		yield return GenerationCoordinator.GetInstance().ClearMapIcons();

		// Forced full collection after caches and map icons are released, while the screen is
		// still white.
		System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);

		_currentLevel.InitSprites();

		var batchers = FindObjectsOfType<tk2dStaticSpriteBatcher>();

		for (int i = 0; i < batchers.Length; i++)
		{
			batchers[i].AwakeBuild();
		}

		// Activate the out transition
		_whiteTransitionOut.gameObject.SetActive(true);

		if (_hasLockedInput)
		{
			GameUtil.Input.enabled = true;
			_hasLockedInput = false;
		}

		GameUtil.PlayerAudioManager.gameObject.SetActive(true);

		// Re-activate the event system
		if (_eventSystem != null)
		{
			_eventSystem.enabled = true;
		}
		_isLevelReady = true;

		// Clearing both operations makes IsLoading false and lets a later TransitionCompleteIn
		// start a new additive load.
		_loadingOperation = null;
		_forceLoadingOperation = null;

		ActionDelegateOverride.Invoke(LevelReady);
	}

	private void Update()
	{
		if (_forceLoadingOperation != null)
		{
			if (_loadEmptyScene)
			{
				// Runs once per empty-scene load: the flag is set here and cleared at the end of
				// DeferredUnload.
				if (_forceLoadingOperation.isDone && !_GC_CoroutineStarted)
				{
					SaveManager.GetInstance().currentSaveGame.ClearTemporaryFlags();
					// Relocate player to prevent DisplayOnStart objects from displaying while the EmptyScene is loaded.
					GameUtil.PlayerObject.GetComponent<Rigidbody2D>().position = new Vector2(-20000f, 20000f);
					GameUtil.PlayerAudioManager.gameObject.SetActive(false);
					_GC_CoroutineStarted = true;
					StartCoroutine("DeferredUnload");
				}
			}
			else
			{
				// Unity holds an async load at 0.9 progress while allowSceneActivation is false;
				// setting it here lets the scene activate.
				if (_forceLoadingOperation.progress >= 0.9f)
				{
					_forceLoadingOperation.allowSceneActivation = true;
				}
			}
		}
	}

	/// <summary>
	/// Second half of the empty-scene phase. It purges static caches, loads EmptyScene again, and
	/// resets the phase flags. It then calls TransitionCompleteIn with no sequence, which now takes
	/// the additive branch and loads the target scene.
	/// </summary>
	IEnumerator DeferredUnload()
	{
		ClearStaticCache();
		//Wait is necessary. RTPawn's OnDestroy needs to load a new level.
		yield return null;
		yield return SceneManager.LoadSceneAsync("EmptyScene");
		//Wait is necessary. Some component are don't unregister from the controller, generating error. (cf : RTPawn: Didn't unregister from controller).
		yield return null;
		_loadEmptyScene = false;
		_forceLoadingOperation = null;
		_GC_CoroutineStarted = false;
		TransitionCompleteIn(null);
	}

	/// <summary>
	/// Clears caches held outside any scene; the exploration camera's colour lookup is optional, so
	/// its cache is cleared only when the component exists.
	/// </summary>
	private void ClearStaticCache()
	{
		AudioManager.ClearAudioCaches();
		PeriodicDamageOnCollision.ClearDamageMemory();
		GameUtil.CurrencyManager.RefreshCurrencyCache();
		GameUtil.GameMap.DeleteMapReferences();
		ColorCorrectionLookup currentLut = GameUtil.ExplorationCamera.GetComponent<ColorCorrectionLookup>();
		if (currentLut != null)
		{
			currentLut.ClearLutCache();
		}
	}

	private void ChangeLevel()
	{
		// Turning the in-transition off here means a later UpdateLevel in the same load won't
		// start WaitForGeneration a second time.
		if (_whiteTransitionIn.gameObject.activeSelf)
		{
			//Deactivates transition.
			_whiteTransitionIn.gameObject.SetActive(false);
			StartCoroutine("WaitForGeneration");
		}

		// Set by RestartLevel: refills health, heal items and ammo, stops buffs and raises
		// WorldRestored, then clears the flag so this happens once.
		if (_restoreWorld)
		{
			GameUtil.PlayerPawn.health = GameUtil.PlayerPawn.maxHealth;
			GameUtil.HealingManager.nbHealItem = GameUtil.HealingManager.maxHealItem;
			GameUtil.GunManager.ammo = GameUtil.GunManager.maxAmmo;
			GameUtil.BuffManager.StopAllBuffs();
			_restoreWorld = false;
			ActionDelegateOverride.Invoke(WorldRestored);
		}

		GameUtil.PlayerPawn.ResetPawn();
		ActionDelegateOverride.Invoke(LevelChanged);
	}

	//Is used by levels to tell the LevelLoader their scene name.
	public void SetCurrentLevel(LevelSettings newLevel)
	{
		_currentLevel = newLevel;
	}

	// Update level should deal with resetting collectables, etc.
	public void UpdateLevel(LevelSettings newLevel)
	{
		ChangeLevel();

		// Fallback when the level has no start point: the origin, facing down.
		Vector3 newPosition = Vector3.zero;
		Vector2 lookDirection = Vector2.down;

		if (_currentLevel._startPoint != null)
		{
			newPosition = _currentLevel._startPoint.transform.position;
			lookDirection = _currentLevel._startPoint.transform.TransformDirection(Vector2.up);
		}

		// A named transition overrides the start point when the level defines it with a start
		// transform; its facing comes from the sign of that transform's lossyScale.x.
		if (_transitionName != string.Empty)
		{
			LevelSettings.LevelTransitionDefine def = _currentLevel._transitionDefines.FirstOrDefault(l => l.transitionName == _transitionName);

			if (def != null && def.transitionStartPoint != null)
			{
				newPosition = def.transitionStartPoint.transform.position;
				lookDirection = def.transitionStartPoint.transform.lossyScale.x > 0 ? Vector2.right : Vector2.left;
			}
		}

		_transitionName = string.Empty;

		// Make sure the set Z pos is always what the player spawn has
		newPosition.z = GameUtil.PlayerObject.transform.position.z;

		// Reset the player's velocity and facing
		GameUtil.PlayerObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// Only the horizontal sign is kept, and Mathf.Sign(0) is 1: the fallback Vector2.down
		// becomes (1, 0), which faces right.
		lookDirection = new Vector2(Mathf.Sign(lookDirection.x), 0.0f);

		GameUtil.PlayerObject.transform.position = newPosition;
		BehaviourManager behaviourManager = GameUtil.PlayerObject.GetComponentInChildren<BehaviourManager>();
		behaviourManager.lastActiveDirection = lookDirection;

		if (behaviourManager._lastBehaviour != null)
		{
			behaviourManager._lastBehaviour.LastActiveDirection = lookDirection;
		}

		// Start off the newly loaded camera
		GameUtil.ExplorationCamera.transform.GetComponentInParent<CameraContoller>().UpdateCamera(true);
		ActionDelegateOverride.Invoke(LevelFinishedLoading, _currentLevel.levelName);
	}

	/// <summary>
	/// Ignored while either white transition is showing. A name with an underscore reloads the
	/// region's prototype scene: "R1_P3" splits into "R1" and "P3", giving "R1_Prototype"; a name
	/// without one is reloaded as is. _restoreWorld makes ChangeLevel refill the player.
	/// </summary>
	public void RestartLevel(bool isPlayerDead = false)
	{
		if (!_whiteTransitionIn.gameObject.activeSelf && !_whiteTransitionOut.gameObject.activeSelf)
		{
			// Get current scene, and cut out the region part
			string namePath = _currentLevel.levelName;
			string[] parts = namePath.Split('_');

			if (parts.Length > 1)
			{
				namePath = parts[0] + "_Prototype";
			}
			_restoreWorld = true;
			CleanLoadLevel(namePath);
		}
	}

	/// <summary>
	/// Starts a load only when the in-transition isn't already running; a call made during it
	/// changes nothing except clearing _restoreWorld. The white screen and both transitions are
	/// switched off and then on, so they are freshly enabled for this load.
	/// </summary>
	public void CleanLoadLevel(string levelName, string transitionName = "")
	{

		if (!_whiteTransitionIn.gameObject.activeSelf)
		{
			// Empty when no level has registered yet, as on the first load.
			_previousLevelName = _currentLevel ? _currentLevel.levelName : string.Empty;
			_nextLevelName = levelName;
			_transitionName = transitionName;
			_forceLoadingOperation = null;

			_whiteScreen.gameObject.SetActive(false);
			_whiteTransitionIn.gameObject.SetActive(false);
			_whiteTransitionOut.gameObject.SetActive(false);

			_whiteScreen.gameObject.SetActive(true);

			_whiteTransitionIn.gameObject.SetActive(true);

			if (!_hasLockedInput)
			{
				GameUtil.Input.enabled = false;
				_hasLockedInput = true;
			}

			// The current EventSystem is stored so WaitForGeneration re-enables that same one.
			_eventSystem = EventSystem.current;
			_loadEmptyScene = true;
			if (_eventSystem != null)
			{
				_eventSystem.enabled = false;
			}

			_loadingOperation = null;
			_isLevelReady = false;
			_lastDisplayedProgress = 0f;
		}
		else
		{
			_restoreWorld = false;
		}

	}

	/// <summary>
	/// Called when the in-transition finishes and again by DeferredUnload. If the empty-scene phase
	/// is pending and not yet started, it saves, raises LeavingLevel, clears generation and event
	/// state, and starts the EmptyScene load. Otherwise, it starts the additive load of the target
	/// scene unless a load is already running.
	/// </summary>
	private void TransitionCompleteIn(SequentiableBehaviour sequence)
	{
		if (_loadEmptyScene)
		{
			if (_forceLoadingOperation == null)
			{
				SaveManager.GetInstance().SaveAllGameFiles(true);
				ActionDelegateOverride.Invoke(LeavingLevel);

				string[] nextLevelNames = _nextLevelName.Split('_');
				string nextRegion = nextLevelNames.Length > 1 ? nextLevelNames[0] : string.Empty;

				string[] previousLevelNames = _previousLevelName.Split('_');
				string previousRegion = previousLevelNames.Length > 1 ? previousLevelNames[0] : string.Empty;

				// Same level: explored sections are cleared only on a restart. A different level
				// drops the whole generation cache and the room bundle cache.
				if (_nextLevelName == _previousLevelName)
				{
					if (_restoreWorld)
					{
						RegionGenerator.CleanExploredSections();
					}
				}
				else
				{
					RegionGenerator.DestroyGenerationCache();
					if (RoomBundleCache.GetInstance() != null)
					{
						Destroy(RoomBundleCache.GetInstance().gameObject);
					}
				}

				if (GenerationCoordinator.GetInstance() != null)
				{
					GenerationCoordinator.GetInstance().ClearGeneratingSections();
				}

				if (GameUtil.EventManager != null)
				{
					// The event manager is reset when the same level is reloaded and destroyed
					// when the player moves to another level.
					if (_nextLevelName != _previousLevelName)
					{
						Destroy(GameUtil.EventManager.gameObject);
						GameUtil.EventManager = null;
					}
					else
					{
						GameUtil.EventManager.ResetManager();
					}
				}

				RegionGenerator.EnableActiveLevelCachedGenerators(_nextLevelName);
				StartCoroutine(LoadEmptyScene());
			}
		}
		else
		{
			if (_loadingOperation == null && _forceLoadingOperation == null)
			{
				_loadingOperation = SceneManager.LoadSceneAsync(_nextLevelName, LoadSceneMode.Additive);
			}
		}
	}

	private IEnumerator LoadEmptyScene()
	{
		yield return null;
		Debug.Log("Actually loading empty scene");
		_forceLoadingOperation = SceneManager.LoadSceneAsync("EmptyScene");
	}

	private void TransitionCompleteOut(SequentiableBehaviour sequence)
	{
		_whiteScreen.SetActive(false);
		_whiteTransitionOut.gameObject.SetActive(false);
	}


	public LevelSettings CurrentLevel { get { return _currentLevel; } }

	public bool isLevelReady
	{
		get
		{
			return _isLevelReady;
		}
	}

	public bool IsLoading
	{
		get
		{
			return _forceLoadingOperation != null || _loadingOperation != null;
		}
	}

	/// <summary>
	/// The EmptyScene load maps to 0–0.4 and the target load to 0.4–1. For names containing R1_P,
	/// R2_P or R3_P, the value moves 60% toward generation progress. For example, a load progress
	/// of 0.5 gives 0.7; with generation at 0.2, that becomes 0.7 + (0.2 − 0.7) × 0.6 = 0.4. The
	/// result is still held at the highest earlier value, here 0.7.
	/// </summary>
	public float progression
	{
		get
		{
			if (_isLevelReady)
			{
				return 1f;
			}

			float newProgression = 0f;

			if (_forceLoadingOperation != null)
			{
				newProgression = _forceLoadingOperation.progress * 0.4f;
			}
			else if (_loadingOperation != null)
			{
				newProgression = 0.4f + _loadingOperation.progress * 0.6f;
			}

			if (_nextLevelName.Contains("R1_P") || _nextLevelName.Contains("R2_P") || _nextLevelName.Contains("R3_P"))
			{
				float generationProgress = GenerationCoordinator.GetInstance().GetGenerationProgress();
				// A negative generation progress counts as zero.
				if (generationProgress < 0)
				{
					generationProgress = 0;
				}
				newProgression = Mathf.Lerp(newProgression, generationProgress, 0.6f);
			}

			_lastDisplayedProgress = Mathf.Max(_lastDisplayedProgress, newProgression);

			return _lastDisplayedProgress;
		}
	}

	// Sound ducking methods

	public void StartDuckLoadSound()
	{
		// Stops any running fade before the fade-out starts.
		if (_duckingCoroutine != null)
		{
			StopCoroutine(_duckingCoroutine);
			_duckingCoroutine = null;
		}

		// Volumes are captured only when none are held, so a second fade-out before a fade-in
		// keeps the original levels; parameter names other than the five listed are captured as 0.
		if (_initialVolumes.Count == 0)
		{
			foreach (var parameter in _parametersToDuck)
			{
				float initialVolume = 0;

				if (parameter == "MasterVolume")
				{
					initialVolume = SaveManager.GetInstance().saveOptions.masterVolume;
				}
				else if (parameter == "MusicVolume")
				{
					initialVolume = SaveManager.GetInstance().saveOptions.musicVolume;
				}
				else if (parameter == "SFXVolume")
				{
					initialVolume = SaveManager.GetInstance().saveOptions.SFXVolume;
				}
				else if (parameter == "AmbienceVolume")
				{
					initialVolume = SaveManager.GetInstance().saveOptions.AmbienceVolume;
				}
				else if (parameter == "SubtitleVolume")
				{
					initialVolume = SaveManager.GetInstance().saveOptions.VoiceoversVolume;
				}

				_initialVolumes.Add(initialVolume);
			}
		}

		_duckingCoroutine = StartCoroutine(FadeOutDuckLoadSound());
	}

	/// <summary>
	/// Moves each ducked parameter linearly from its captured volume to zero; the defaults give 151
	/// writes, with the counter running from 0 to 150, 0.01 s apart.
	/// </summary>
	IEnumerator FadeOutDuckLoadSound()
	{
		_isDuckingSounds = true;

		int iterations = (int)(_duckingTime * _updatesPerSecond);
		int iterationCounter = 0;

		WaitForSeconds wait = new WaitForSeconds(_duckingTime / iterations);

		while (iterationCounter <= iterations)
		{
			for (int i = 0; i < _parametersToDuck.Count; i++)
			{
				float currentVolume = _initialVolumes[i] - (_initialVolumes[i] / iterations) * iterationCounter;
				GameUtil.audioMusic.audioMixer.SetFloat(_parametersToDuck[i], SaveOptions.ConvertAudioFloatToVolume(currentVolume));
			}

			iterationCounter++;
			yield return wait;
		}

		yield return 0;
	}

	public void StopDuckLoadSound()
	{
		_duckingCoroutine = StartCoroutine(FadeInDuckLoadSound());
	}

	/// <summary>
	/// Mirrors the fade-out, rising from zero back to each captured volume. It then writes each
	/// captured volume exactly, waits a frame, and clears the list so the next fade-out reads the
	/// current save options.
	/// </summary>
	IEnumerator FadeInDuckLoadSound()
	{
		_isDuckingSounds = true;

		int iterations = (int)(_duckingTime * _updatesPerSecond);
		int iterationCounter = 0;

		WaitForSeconds wait = new WaitForSeconds(_duckingTime / iterations);

		while (iterationCounter <= iterations)
		{
			for (int i = 0; i < _parametersToDuck.Count; i++)
			{
				float currentVolume = _initialVolumes[i] / iterations * iterationCounter;
				GameUtil.audioMusic.audioMixer.SetFloat(_parametersToDuck[i], SaveOptions.ConvertAudioFloatToVolume(currentVolume));
			}

			iterationCounter++;
			yield return wait;
		}

		for (int i = 0; i < _parametersToDuck.Count; i++)
		{
			GameUtil.audioMusic.audioMixer.SetFloat(_parametersToDuck[i], SaveOptions.ConvertAudioFloatToVolume(_initialVolumes[i]));
		}

		yield return 0;

		_initialVolumes.Clear();

		_isDuckingSounds = false;
	}
}
