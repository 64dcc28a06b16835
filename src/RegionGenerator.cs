/*
 * Generates each SectionGenerator of a region scene once and keeps the results across levels and
 * sessions. A per-scene save maps each generator's list index to its RoomStateSave list, seeded
 * from a default asset when empty. GenerateRegionInternal replays a cached layout unless
 * FixedUpdate has marked that index dirty because the player entered its room, and SaveGeneration
 * rewrites the cache when the level is left. In play mode generated sections outlive scene loads
 * in static lists, and a later load reuses them by GameObject name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RegionState
{
    /// <summary>
    /// Indexes into _sectionGenerators whose rooms the player has entered; their cached layouts are
    /// not reused.
    /// </summary>
    public List<int> dirtyGeneratorIndexes = new List<int>();
    public Dictionary<int, List<RoomStateSave>> cachedGenerations = new Dictionary<int, List<RoomStateSave>>();
}

[System.Serializable]
public class SectionState
{
    public List<RoomStateSave> cachedSections = new List<RoomStateSave>();
}

[System.Serializable]
public class SerializableRegionState
{
    public List<SectionState> cachedGenerations = new List<SectionState>();
}

public class RegionGenerator : MonoBehaviour
{
	public List<SectionGenerator> _sectionGenerators = new List<SectionGenerator>();

	public bool _generateOnStart;
	
	[Header ("Change this to invalidate saved generation")]
	private int _generationVersion = 1;

	public SavedRegionScriptable _defaultGeneration;
	public SavedRegionScriptable _preDLCDefaultGeneration;
	
	private string _savedRegionFile;
	
	private SaveSystem<RegionState> _savedRegion;
	private SectionGenerator _onlyGenerateGenerators;
	
	void InitializeSaveFile()
	{
		string sceneName = gameObject.scene.name + "_savedRegion";
		// With scene name Forest and version 1 the file is Forest_savedRegion2.1, backed up as
		// Forest_savedRegion2.1_backup.
		string versionName = "2." + _generationVersion;

		_savedRegionFile = sceneName + versionName;
		_savedRegion = new SteamSaveSystem<RegionState>(_savedRegionFile, _savedRegionFile + "_backup", false);
	}
	
	void Start()
	{
		if (Application.isPlaying)
		{
			// Dropping inactive generators before generating fixes the indexes that serve as save
			// keys, so the list order must stay stable between sessions.
			_sectionGenerators.RemoveAll(p => !p.gameObject.activeInHierarchy);
		}
		GenerateRegion();
		LevelLoader.GetInstance().LeavingLevel += SaveGeneration;
	}
	
	void OnDestroy()
	{
		LevelLoader.GetInstance().LeavingLevel -= SaveGeneration;
	}
	
	public void SaveGeneration()
	{
		if (_savedRegion != null)
		{
			// The cache is rebuilt from scratch, so generators with an empty save or an inactive
			// object lose their entry.
			_savedRegion.GetData(0).cachedGenerations.Clear();
			for (int i = 0; i < _sectionGenerators.Count; i++)
			{
				if (!_sectionGenerators[i].gameObject.activeInHierarchy)
				{
					continue;
				}
				List<RoomStateSave> save = _sectionGenerators[i].CalculateGenerationSave();
				if (save.Count > 0)
				{
					_savedRegion.GetData(0).cachedGenerations.Add(i, save);
				}
			}

			_savedRegion.Save();
		}
	}
	
	public void FixedUpdate()
	{
		for (int i = 0; i < _sectionGenerators.Count; i++)
		{
			if (_sectionGenerators[i] == null || !_sectionGenerators[i].gameObject.activeInHierarchy)
			{
				continue;
			}
			if (_sectionGenerators[i].metaRoom != null && _savedRegion != null && !_savedRegion.GetData(0).dirtyGeneratorIndexes.Contains(i))
			{
				// The generator's position is treated as the room centre: the player counts as
				// inside when within half the width horizontally and half the height vertically,
				// e.g. width 20 means an x distance under 10.
				if (Mathf.Abs(GameUtil.PlayerObject.transform.position.x - _sectionGenerators[i].transform.position.x) < _sectionGenerators[i].metaRoom._roomWidth / 2f)
				{
					if (Mathf.Abs(GameUtil.PlayerObject.transform.position.y - _sectionGenerators[i].transform.position.y) < _sectionGenerators[i].metaRoom._roomHeight / 2f)
					{
						_savedRegion.GetData(0).dirtyGeneratorIndexes.Add(i);
						
						_exploredGenerators.Add(_sectionGenerators[i]);
						_unexploredGenerators.Remove(_sectionGenerators[i]);
					}
				}
			}
		}
	}
	
	#region Statics
	/// <summary>
	/// Static so that generated sections, kept alive with DontDestroyOnLoad, outlive this
	/// component: unexplored ones have not been entered yet, explored ones have, and
	/// _cachedGenerators groups them by level name.
	/// </summary>
	private static List<SectionGenerator> _unexploredGenerators = new List<SectionGenerator>();
	private static List<SectionGenerator> _exploredGenerators = new List<SectionGenerator>();
	private static Dictionary<string, List<SectionGenerator>> _cachedGenerators = new Dictionary<string, List<SectionGenerator>>();

    #endregion
    #region Non Static
    public void GenerateRegion(SectionGenerator onlyGenerateGenerator = null)
    {
        _onlyGenerateGenerators = onlyGenerateGenerator;
        // The first call loads the save asynchronously and generates once LoadingComplete fires;
        // later calls generate at once.
        if (_savedRegion == null)
        {
            InitializeSaveFile();
            _savedRegion.LoadingComplete += GenerateRegionInternal;
            _savedRegion.Load();
        }
        else
        {
            GenerateRegionInternal();
        }     
    }

#pragma warning disable 0108
	public void GenerateRegionInternal()
	{
		SavedRegionScriptable savedRegion = _defaultGeneration;
		// Seeds an empty save from the default asset, keying each SectionState by its list
		// position.
		if (_savedRegion.GetData(0).cachedGenerations.Count == 0 && savedRegion != null)
		{
			RegionState state = new RegionState();
			int keyCounter = 0;
			foreach (SectionState st in savedRegion._savedRegion.cachedGenerations)
			{
				state.cachedGenerations.Add(keyCounter, st.cachedSections);
				keyCounter++;
			}
			_savedRegion.SetData(new List<RegionState>() { state });
		}
		
		// Holds a use on the bundle cache for the loop so loaded bundle scenes stay loaded until
		// the matching FreeBundleCache drops the count to zero.
		RoomBundleCache.GetInstance().UseBundleCache();
		for (int i = 0; i < _sectionGenerators.Count; i++)
		{
			if (!_sectionGenerators[i].gameObject.activeInHierarchy)
			{
				continue;
			}
			SectionGenerator generator = _sectionGenerators[i];
			if (_onlyGenerateGenerators != null && generator != _onlyGenerateGenerators)
			{
				continue;
			}
			if (generator != null && generator.gameObject.activeSelf)
			{
				// Generators are matched by GameObject name, so a name already cached from an
				// earlier visit means this scene's copy is replaced; names must therefore be
				// unique across levels.
				if (!_unexploredGenerators.Find(p => p.gameObject.name == generator.gameObject.name) &&
				    !_exploredGenerators.Find(p => p.gameObject.name == generator.gameObject.name))
				{
					bool generationExists = false;
					if (!_savedRegion.GetData(0).dirtyGeneratorIndexes.Contains(i) && _savedRegion.GetData(0).cachedGenerations.ContainsKey(i))
					{
						generationExists = true;
					}
					if (!generationExists)
					{

						if (Application.isPlaying)
						{
							StartCoroutine(generator.StartGeneration());
						}
						else
						{
							GameUtil.RunThroughEnumerator(generator.StartGeneration());
						}
						
						if (Application.isPlaying)
						{
							_savedRegion.GetData(0).dirtyGeneratorIndexes.Remove(i);
						}
					}
					else
					{
						generator.ApplyGenerationSave(_savedRegion.GetData(0).cachedGenerations[i]);
					}

					if (Application.isPlaying)
					{
						// Moved to the scene root because DontDestroyOnLoad applies to root
						// objects, then filed under the current level and counted as unexplored.
						generator.gameObject.transform.parent = null;

						if (!_cachedGenerators.ContainsKey(LevelLoader.GetInstance().CurrentLevel.levelName))
						{
							_cachedGenerators.Add(LevelLoader.GetInstance().CurrentLevel.levelName, new List<SectionGenerator>());
						}
						GameObject.DontDestroyOnLoad(generator);
						_cachedGenerators[LevelLoader.GetInstance().CurrentLevel.levelName].Add(generator);
						_unexploredGenerators.Add(generator);
					}
				}
				else
				{
					// Swaps in the cached generator so FixedUpdate and SaveGeneration act on the
					// surviving object at this index, and destroys the duplicate.
					_sectionGenerators[i] = GetCachedEquivalent(generator.gameObject).GetComponent<SectionGenerator>();

					GameObject.Destroy(generator.gameObject);
				}
			}
		}
		RoomBundleCache.GetInstance().FreeBundleCache();
	}
	#endregion
	#region Static
	public static void EnableActiveLevelCachedGenerators(string newLevelName)
	{
		foreach (string key in _cachedGenerators.Keys)
		{
			foreach (SectionGenerator generator in _cachedGenerators[key])
			{
				generator.gameObject.SetActive(newLevelName == key);
			}
		}
	}
	
	public static void DestroyGenerationCache()
	{
		foreach (List<SectionGenerator> list in _cachedGenerators.Values)
		{
			foreach (var generator in list)
			{
				if (generator != null)
				{
					GameObject.Destroy(generator.gameObject);
				}
			}
			list.Clear();
		}
		_cachedGenerators.Clear();
		_exploredGenerators.Clear();
		_unexploredGenerators.Clear();
	}
	
	public static void CleanExploredSections()
	{
		_exploredGenerators.RemoveAll(p => p == null);
		_unexploredGenerators.RemoveAll(p => p == null);
		
		for (int i = 0; i < _unexploredGenerators.Count; i++)
		{
			// Sections the coordinator reports as still generating move to the explored list;
			// decrementing i keeps the loop on the element that slid into the removed slot.
			if (GenerationCoordinator.GetInstance().IsSectionGenerating(_unexploredGenerators[i]))
			{
				_exploredGenerators.Add(_unexploredGenerators[i]);
				_unexploredGenerators.RemoveAt(i);
				i--;
			}
		}
		foreach (SectionGenerator section in _exploredGenerators)
		{
			foreach (string key in _cachedGenerators.Keys)
			{
				_cachedGenerators[key].Remove(section);
			}
			if (section != null)
			{
				GameObject.Destroy(section.gameObject);
			}
		}
		_exploredGenerators.Clear();
	}
	
	public static GameObject GetCachedEquivalent(GameObject generator)
	{
		SectionGenerator cached = _unexploredGenerators.Find(p => p.gameObject.name == generator.gameObject.name);
		if (cached)
		{
			return cached.gameObject;
		}
		cached = _exploredGenerators.Find(p => p.gameObject.name == generator.gameObject.name);
		if (cached)
		{
			return cached.gameObject;
		}
		return generator;
	}
	
	public static float GetCachedPercentage()
	{
		// Fraction still unexplored: 3 unexplored and 1 explored give 0.75; with both lists empty
		// this is 0/0 in float, which is NaN.
		return (float)_unexploredGenerators.Count / (float)(_exploredGenerators.Count + _unexploredGenerators.Count);
	}
#pragma warning restore 0108
	#endregion
}
