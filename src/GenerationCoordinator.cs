/*
 * Coordinates procedural room generation through a lazily created singleton. It pools section,
 * room and neighbor definition objects in stacks so generators reuse them. It tracks the running
 * SectionGenerators, lets one of them hold a lock at a time, and tells a generator whether it, or
 * one of its meta generators, is closest to the player. Each registered world room is linked to
 * the rooms whose connections meet its own, forming an adjacency graph. After generation it swaps
 * placeholder rooms for scene-loaded or cached copies and initializes them across frames,
 * reporting a combined progress value and drawing IMGUI debug panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GenerationCoordinator {
  // Room Definition datas
  Dictionary<RoomDefinition, List<RoomDefinition>> _worldRoomDefinitions = new Dictionary<RoomDefinition, List<RoomDefinition>>();
  List<RoomDefinition> _worldRoomList = new List<RoomDefinition>();
  /// <summary>
  /// Rooms produced by the current generation, filled by AddGeneratedRoom; FinalizeGeneration
  /// replaces entries in place, and its count is the denominator of room-initialization progress.
  /// </summary>
  List<RoomDefinition> _generatedRoomList = new List<RoomDefinition>();
  /// <summary>
  /// Set when the generating set changes or the player moves more than one unit;
  /// IsClosestGeneratingSectionToPlayer re-sorts only while it is set.
  /// </summary>
  private bool _isDirty = false;

  // Current generation datas
  List<SectionGenerator> _generatingSections = new List<SectionGenerator>();
  /// <summary>
  /// Object pools: Release methods clean an object and push it, Create methods pop one or allocate
  /// when the stack is empty.
  /// </summary>
  Stack<SectionDefinition> _sectionDefinitionCache = new Stack<SectionDefinition>();
  Stack<SectionDefinition.SectionRoom> _sectionRoomCache = new Stack<SectionDefinition.SectionRoom>();
  Stack<SectionDefinition.RoomNeighbor> _roomNeighborCache = new Stack<SectionDefinition.RoomNeighbor>();
  /// <summary>
  /// Pairs of an icon GameObject and the MapDynamicIcon that set it up, recorded by
  /// FinalizeRoomDefinition and pruned by ClearMapIcons.
  /// </summary>
  List<KeyValuePair<GameObject, MapDynamicIcon>> _mapIcons = new List<KeyValuePair<GameObject, MapDynamicIcon>>();
  Vector2 _previousPlayerPos;
  /// <summary>
  /// First generator to call TryLockingGeneration; cleared by RemoveGeneratingSection for that
  /// generator or by ClearGeneratingSections.
  /// </summary>
  SectionGenerator _lockingGenerator = null;

  // Player position
  RoomDefinition _currentPlayerRoom = null;
  /// <summary>
  /// Real time of the last room scan, used to throttle GetCurrentPlayerRoom to one scan per 0.05
  /// seconds.
  /// </summary>
  float _lastPlayerRoomUpdateTime = 0f;


  // Generation Poll debug
  int _sectionRequested = 0;
  int _sectionFreed = 0;
  /// <summary>
  /// Counts generators added since the generating list was last empty; it is the denominator of
  /// section progress.
  /// </summary>
  int _totalGenerations = 0;
  /// <summary>
  /// Set when a destroyed room is seen in _worldRoomList; a later CleanNullObjects call purges it.
  /// </summary>
  bool _hasNullObjects = false;
  int _completedRoomInitializations = 0;

  // Singleton
  private static GenerationCoordinator _instance = null;

  // Evenement
  public ActionDelegate<System.Action> GenerationChanged = new ActionDelegate<System.Action>();

  public GenerationCoordinator() {
    }
  
  public static GenerationCoordinator GetInstance() {
    if (_instance == null) {
      _instance = new GenerationCoordinator();
    }
    return _instance;
  }

  // Manage generation state
  public void ClearCaches() {
    // /!\ must be called ONLY when NO GENERATION IS CURRENTLY IN PROGRESS
    // else the SectionDefinition are being used in a column

    _sectionDefinitionCache.Clear();
    _sectionRoomCache.Clear();
    _roomNeighborCache.Clear();
    _generatedRoomList.Clear();
  }

  /// <summary>
  /// Resets the lock, the cached player room and the initialization counter; _totalGenerations is
  /// left as is, but AddGeneratingSection resets it when the list is empty.
  /// </summary>
  public void ClearGeneratingSections() {
    _generatingSections.Clear();
    _lockingGenerator = null;
    _currentPlayerRoom = null;
    _completedRoomInitializations = 0;
  }
  
  /// <summary>
  /// Destroys icon objects whose MapDynamicIcon component no longer exists, then waits one frame
  /// because Unity's Destroy takes effect at frame end; only after that do the keys compare equal
  /// to null and get removed.
  /// </summary>
  public IEnumerator ClearMapIcons() {
    for (int i = 0; i < _mapIcons.Count; ++i) {
      if (_mapIcons[i].Key != null) {
        if(_mapIcons[i].Value == null) {
          UnityEngine.GameObject.Destroy(_mapIcons[i].Key);
        }
      }
    }
    yield return null;
    _mapIcons.RemoveAll(p => p.Key == null);
  }

  /// <summary>
  /// Only resets the requested/freed counters; nothing is printed.
  /// </summary>
  public void PrintCacheDebug() {
    _sectionRequested = 0;
    _sectionFreed = 0;
  }

  // Create unique element cache
  public SectionDefinition CreateSectionDefinition(SectionDefinition source = null) {
    SectionDefinition newSectionDefinition = null;
    if (_sectionDefinitionCache.Count > 0) {
      newSectionDefinition = _sectionDefinitionCache.Pop();
    } else {
      newSectionDefinition = new SectionDefinition();
    }

    if (newSectionDefinition == source) {
      UnityEngine.Debug.Log("Section definition has been released twice");
      newSectionDefinition = new SectionDefinition();
    }

    if (source != null) {
      newSectionDefinition.CloneSource(source);
    }

    _sectionRequested++;

    return newSectionDefinition;
  }

  public void ReleaseSectionDefinition(SectionDefinition sectionDefinition) {
    // Counted even when null is passed, so requested and freed counts can differ from real pool
    // traffic.
    _sectionFreed++;
    if (sectionDefinition != null) {
      sectionDefinition.Clean();
      _sectionDefinitionCache.Push(sectionDefinition);
    }
  }

  /// <summary>
  /// Reuses a pooled room, sets its room and position, and resets its available connections so no
  /// state from a previous use remains.
  /// </summary>
  public SectionDefinition.SectionRoom CreateSectionRoom(RoomDefinition aRoom, Vector2 aPosition) {
    SectionDefinition.SectionRoom newSectionRoom = null;
    if (_sectionRoomCache.Count > 0) {
      newSectionRoom = _sectionRoomCache.Pop();
    } else {
      newSectionRoom = new SectionDefinition.SectionRoom();
    }

    newSectionRoom.room = aRoom;
    newSectionRoom.position = aPosition;

    newSectionRoom.ResetAvailableConnections();

    return newSectionRoom;
  }

  public void ReleaseSectionRoom(SectionDefinition.SectionRoom sectionRoom) {
    if (sectionRoom != null) {
      sectionRoom.Clean();
      _sectionRoomCache.Push(sectionRoom);
    }
  }

  /// <summary>
  /// Reuses a pooled neighbor and overwrites both its fields.
  /// </summary>
  public SectionDefinition.RoomNeighbor CreateRoomNeighbor(RoomConnection aConnection, SectionDefinition.SectionRoom aRoom) {
    SectionDefinition.RoomNeighbor newRoomNeighbor = null;
    if (_roomNeighborCache.Count > 0) {
      newRoomNeighbor = _roomNeighborCache.Pop();
    } else {
      newRoomNeighbor = new SectionDefinition.RoomNeighbor();
    }

    newRoomNeighbor.connection = aConnection;
    newRoomNeighbor.room = aRoom;

    return newRoomNeighbor;
  }

  public void ReleaseRoomNeighbor(SectionDefinition.RoomNeighbor roomNeighbor) {
    if (roomNeighbor != null) {
      roomNeighbor.Clean();
      _roomNeighborCache.Push(roomNeighbor);
    }
  }

  // Managing generation in progress list
  public bool IsSectionGenerating(SectionGenerator generator) {
    return _generatingSections.Contains(generator);
  }

  /// <summary>
  /// Ignores duplicates. When the list is empty the total restarts at zero, so it counts one batch:
  /// adding A, B and C gives a total of 3, and after removing A the section progress is 1 - 2/3.
  /// </summary>
  public void AddGeneratingSection(SectionGenerator generator) {
    if (!_generatingSections.Contains(generator)) {
      _isDirty = true;
      if (_generatingSections.Count == 0) {
        _totalGenerations = 0;
      }
      _generatingSections.Add(generator);
      ++_totalGenerations;
    }
  }

  public bool IsGenerationFinished() {
    return _generatingSections.Count == 0;
  }

  /// <summary>
  /// Returns -1 when nothing is in progress: no generators, and either no generated rooms or all of
  /// them initialized. Otherwise it weights section progress 40% and room initialization 60%.
  /// Example: total 4 with 1 still running and 5 of 10 rooms initialized gives 0.4*0.75 + 0.6*0.5 =
  /// 0.6.
  /// </summary>
  public float GetGenerationProgress() {
    if (_totalGenerations == 0) {
      if (_generatedRoomList.Count == 0 || _completedRoomInitializations == _generatedRoomList.Count) {
        return -1f;
      }
    }
    float generationProgress = _totalGenerations == 0 ? 1f : (1f - _generatingSections.Count / (float)_totalGenerations);
    float roomInitProgress = (_generatedRoomList.Count > 0) ? (_completedRoomInitializations / (float)_generatedRoomList.Count) : 0f;
    return 0.4f * generationProgress + 0.6f * roomInitProgress;
  }

  /// <summary>
  /// Exposes the batch total as a float.
  /// </summary>
  public float nbGeneration { get { return _totalGenerations; } }

  /// <summary>
  /// Releases the lock if this generator held it, marks the order dirty and fires GenerationChanged
  /// even if the generator was not in the list; clearing the list also resets the batch total.
  /// </summary>
  public void RemoveGeneratingSection(SectionGenerator generator) {
    if (_lockingGenerator == generator) {
      _lockingGenerator = null;
    }

    _generatingSections.Remove(generator);
    _isDirty = true;
    GenerationChanged.Invoke();
    if (_generatingSections.Count == 0) {
      _totalGenerations = 0;
    }
  }

  /// <summary>
  /// The first caller takes the lock; afterwards only that generator gets true until the lock is
  /// released.
  /// </summary>
  public bool TryLockingGeneration(SectionGenerator generator) {
    if (_lockingGenerator == null) {
      _lockingGenerator = generator;
    }
  
    return _lockingGenerator == generator;
  }

  /// <summary>
  /// Requires a non-empty generating list, because it reads index 0. In play mode with a player,
  /// the list is re-sorted by squared distance from the player to each generator's transform, but
  /// only when dirty. It returns true if the generator, or any generator along its metaGenerator
  /// chain, is first in the list. The chain ends at null or at a generator whose metaGenerator is
  /// itself.
  /// </summary>
  public bool IsClosestGeneratingSectionToPlayer(SectionGenerator generator) {

    if (Application.isPlaying && GameUtil.PlayerObject != null) {
      // Sort the list manually only if player moves
      Vector2 playerPosition = GameUtil.PlayerObject.GetComponent<Rigidbody2D>().position;
      // A squared magnitude of 1 means the player moved more than one unit.
      if ((_previousPlayerPos - playerPosition).sqrMagnitude > 1f) {
        _previousPlayerPos = playerPosition;
        _isDirty = true;
      }

      if (_isDirty ) {
        // Squared distances keep the ordering of real distances without square roots.
        _generatingSections.Sort((a, b) => {
          Vector2 ab = (Vector2)a.transform.position - playerPosition;
          Vector2 bb = (Vector2)b.transform.position - playerPosition;
          
          return ab.sqrMagnitude.CompareTo(bb.sqrMagnitude);
        });
        _isDirty = false;
      }
    }

    if (generator == _generatingSections[0]) {
      return true;
    }

    // Check meta generator
    SectionGenerator metaGenerator = generator.metaGenerator;
    while (metaGenerator != null) {
      if (metaGenerator == _generatingSections[0]) {
        return true;
      }
      if (metaGenerator.metaGenerator != metaGenerator) {
        metaGenerator = metaGenerator.metaGenerator;
      } else {
        metaGenerator = null;
      }
    }
    
    return false;
  }

  // Managing computed head processing in progress
  public Dictionary<RoomDefinition, List<RoomDefinition>> generationDefinition {
    get { return _worldRoomDefinitions; }
  }

  public List<RoomDefinition> generationRooms {
    get { return _worldRoomList; }
  }

  /// <summary>
  /// Dictionary.Add throws if the room is already registered. The new room's rect, taken from its
  /// transform position, is grown by one unit on every side. For example, a room at (0,0) of size
  /// 10x8 tests the rect from (-1,-1) with size 12x10, so touching game rooms are caught by
  /// Overlaps.
  /// </summary>
  public void AddRoomDefinition(RoomDefinition room) {
    List<RoomDefinition> newRoomDefinition = new List<RoomDefinition>();
    _worldRoomDefinitions.Add(room, newRoomDefinition);
    _worldRoomList.Add(room);

    foreach (RoomDefinition generatedRoom in _worldRoomList) {
      // Destroyed Unity objects compare equal to null; they are skipped here and purged after the
      // loop.
      if (generatedRoom == null) {
        _hasNullObjects = true;
        continue;
      }
      if (generatedRoom != room && room.isGameRoom && generatedRoom.isGameRoom) {
        if (new Rect((Vector2)room.transform.position - Vector2.one, new Vector2(room._roomWidth + 2, room._roomHeight + 2)).Overlaps(
            new Rect((Vector2)generatedRoom.transform.position, new Vector2(generatedRoom._roomWidth, generatedRoom._roomHeight)))) {
          for (int i = 0; i < room._connections.Count; ++i) {
            RoomConnection connection = room._connections[i];
            // A connection whose optional blocker is active is closed and cannot link rooms.
            if (connection.optionalBlocker != null && connection.optionalBlocker.activeSelf) {
              continue;
            }
            for (int j = 0; j < generatedRoom._connections.Count; ++j) {
              RoomConnection other = generatedRoom._connections[j];
              if (other.optionalBlocker != null && other.optionalBlocker.activeSelf) {
                continue;
              }
              // Connections link when they face each other, share a flag and size, and their world
              // positions are within one unit. Each matching pair adds a link, so two rooms can
              // appear several times in each other's lists.
              if (connection.direction == other.matchingDirection && connection.flag == other.flag && connection.connection.size == other.connection.size) {
                Vector2 connectionPos = (Vector2)connection.connection.position + (Vector2)room.transform.position;
                Vector2 otherPos = (Vector2)other.connection.position + (Vector2)generatedRoom.transform.position;
                if (Vector2.SqrMagnitude(connectionPos - otherPos) <= 1f) {
                  _worldRoomDefinitions[room].Add(generatedRoom);
                  _worldRoomDefinitions[generatedRoom].Add(room);
                }
              }
            }
          }
        }
      }
    }

    if (_hasNullObjects) {
      CleanNullObjects();
    }
  }

  /// <summary>
  /// Removes destroyed rooms from the list and from every neighbor list, then rebuilds the
  /// dictionary without keys that compare equal to null, because a destroyed key cannot be looked
  /// up reliably to remove it.
  /// </summary>
  private void CleanNullObjects() {
    _worldRoomList.RemoveAll(p => p == null);
    // this is a quite heavy way to purge. can't find another one
    // build a new world room definition dict
    // look for null objects, purge them
    foreach (List<RoomDefinition> roomConnections in _worldRoomDefinitions.Values) {
      roomConnections.RemoveAll(p => p == null);
    }

    _worldRoomDefinitions = _worldRoomDefinitions.Where(p => p.Key != null).ToDictionary(i => i.Key, i => i.Value);

    _hasNullObjects = false;
  } 

  /// <summary>
  /// Unregistered rooms are ignored. List.Remove drops only one occurrence of the room from each
  /// neighbor's list.
  /// </summary>
  public void RemoveRoomDefinition(RoomDefinition room) {
    if (_worldRoomDefinitions.ContainsKey(room)) {
      foreach (RoomDefinition other in _worldRoomDefinitions[room]) {
        if (_worldRoomDefinitions.ContainsKey(other)) {
          _worldRoomDefinitions[other].Remove(room);
        }
      }
      _worldRoomDefinitions.Remove(room);
      _worldRoomList.Remove(room);
    }
  }

  // Managing generated room list
  public void AddGeneratedRoom(RoomDefinition definition) {
    // No duplicate check; the same room added twice is finalized twice.
    _generatedRoomList.Add(definition);
  }

  /// <summary>
  /// Coroutine. A first pass counts generated game rooms per scene header. The second pass replaces
  /// each such placeholder with an instance of its scene room, carries over its save state,
  /// destroys the placeholder and finalizes the instance. Other rooms are finalized directly.
  /// </summary>
  public IEnumerator FinalizeGeneration() {
    // for each room, check if there is a scene to instanciate
	Dictionary<string, int> roomSceneCount = new Dictionary<string, int>();
	
	for (int i = 0; i < _generatedRoomList.Count; ++i) {
      RoomDefinition roomDefinition = _generatedRoomList[i];
	  if(roomDefinition.isGameRoom && roomDefinition.headerOfScene != string.Empty) {
	  	if(!roomSceneCount.ContainsKey(roomDefinition.headerOfScene)) {
			roomSceneCount.Add(roomDefinition.headerOfScene, 0);
		}
		roomSceneCount[roomDefinition.headerOfScene] +=1;
	  }
	}
	
    float lastYieldTime = Time.realtimeSinceStartup;
    for (int i = 0; i < _generatedRoomList.Count; ++i) {
      RoomDefinition roomDefinition = _generatedRoomList[i];
      if (roomDefinition == null) {
        continue;
      }
      
      if (roomDefinition.isGameRoom && roomDefinition.headerOfScene != string.Empty) {
        bool canFinalizeNewRoom = false;
        
        // header of scene is not null, create a room instance !
        RoomDefinition newRoom = null;
        // A cached template means the scene was already loaded once; otherwise the scene is loaded
        // additively and the waiting loop below runs.
        RoomDefinition roomCopy = RoomBundleCache.GetInstance().GetRoomCache(roomDefinition.headerOfScene);
        if (roomCopy == null) {
          UnityEngine.SceneManagement.Scene roomScene = new UnityEngine.SceneManagement.Scene();
          if (Application.isPlaying) {
            UnityEngine.SceneManagement.SceneManager.LoadScene(roomDefinition.headerOfScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
          }
          roomScene = RoomBundleCache.GetInstance().lastLoadedScene;
          // Waits frame by frame until the cache reports a valid last-loaded scene whose path
          // equals this header; outside play mode nothing is loaded here, so this waits on
          // whatever else fills lastLoadedScene.
          while (!roomScene.IsValid() || roomScene.path != roomDefinition.headerOfScene) {
            yield return null;
            roomScene = RoomBundleCache.GetInstance().lastLoadedScene;
          }

          newRoom = roomCopy;
          // The first root object of the loaded scene must carry the RoomDefinition; it becomes
          // both this room's instance and the cached template, and is moved out before the scene
          // unloads so it survives.
          newRoom = roomScene.GetRootGameObjects()[0].GetComponent<RoomDefinition>();
          newRoom.SetRoomPath(roomDefinition);
          RoomBundleCache.GetInstance().AddRoomCache(roomDefinition.headerOfScene, newRoom);
            
          UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(newRoom.gameObject, roomDefinition.gameObject.scene);

          if (Application.isPlaying) {
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(roomScene);
          }
          
          // The template is finalized only on the last use of its header. Example with three rooms
          // on one header: count 3; the first loads it (count 2, not finalized); the second
          // instantiates a copy (count 1); the third instantiates a copy (count 0), finalizing the
          // template and then that copy. Copies are therefore cloned before the template is
          // initialized.
          roomSceneCount[roomDefinition.headerOfScene] -= 1;
          if(roomSceneCount[roomDefinition.headerOfScene] == 0){
            canFinalizeNewRoom = true;
          }
        } else {
		
          newRoom = GameObject.Instantiate(roomCopy);
          canFinalizeNewRoom = true;
          
          roomSceneCount[roomDefinition.headerOfScene] -= 1;
          if(roomSceneCount[roomDefinition.headerOfScene] == 0){
            FinalizeRoomDefinition(roomCopy);
          }
        }
        // State is exported before the placeholder is destroyed and imported after reparenting the
        // new room under the placeholder's parent.
        RoomStateSave roomState = roomDefinition.ExportRoomSaveState();
        newRoom.transform.parent = roomDefinition.transform.parent;
        newRoom.ImportRoomSaveState(roomState);
        
        GameObject.Destroy(roomDefinition.gameObject);
        // Keeping the list entry pointing at the new room lets later code see the real instance
        // instead of the destroyed placeholder.
        _generatedRoomList[i] = newRoom;
        
        if(canFinalizeNewRoom){
          FinalizeRoomDefinition(newRoom);
        }
      } else {
        FinalizeRoomDefinition(roomDefinition);
      }
      ++_completedRoomInitializations;
      // Yields at most every 0.25 seconds of real time, so long finalization work is spread across
      // frames.
      if (Time.realtimeSinceStartup - lastYieldTime > 0.25f) {
        lastYieldTime = Time.realtimeSinceStartup;
        yield return null;
      }
    }
  }

  /// <summary>
  /// Initializes the room and registers it, enables root-level conditional blocker groups, then
  /// applies randomness to every child, including inactive ones. After that it registers map icons.
  /// </summary>
  public void FinalizeRoomDefinition( RoomDefinition roomDefinition )
  {
    roomDefinition.Initialize();
    roomDefinition.RegisterToWorldList();
    MultiBlockersConditional[] blockersConditionalGroups = roomDefinition.GetComponents<MultiBlockersConditional>();
    foreach (MultiBlockersConditional blockerConditionalGroup in blockersConditionalGroups) {
      blockerConditionalGroup.EnableObjectIfRequired();
    }
    IRoomRandomness[] roomRandomness = roomDefinition.GetComponentsInChildren<IRoomRandomness>(true);
    foreach (IRoomRandomness roomRandom in roomRandomness) {
      roomRandom.ApplyRoomRandomness();
    }

    // get pickup icons
    MapDynamicIcon[] mapIcons = roomDefinition.GetComponentsInChildren<MapDynamicIcon>(true);
    foreach (MapDynamicIcon mapIcon in mapIcons) {
      Transform parent = mapIcon.transform.parent;
      bool isUnlocked = true;
      // Walks from the icon's parent up to the nearest RoomDefinition; any inactive object on that
      // path marks the icon as hidden, so it is not set up or tracked.
      while (parent != null && parent.GetComponent<RoomDefinition>() == null ) {
        if (parent.gameObject.activeSelf == false) {
          isUnlocked = false;
          break;
        }
        
        parent = parent.parent;
      }
      if (isUnlocked && mapIcon.SetupMapIcon()) {
        _mapIcons.Add(new KeyValuePair<GameObject, MapDynamicIcon>(mapIcon._icon, mapIcon));
      }
    }
  }

  /// <summary>
  /// Scans at most every 0.05 seconds, treating a room's transform as its center. The first game
  /// room whose half extents contain the player wins. If no room matches, the previous room is
  /// kept. Requires GameUtil.PlayerObject to be non-null when a scan runs.
  /// </summary>
  public RoomDefinition GetCurrentPlayerRoom() {
    // find the room which contains the main player
    // avoid go over all world room list in every frame - performance issue
    if (Time.realtimeSinceStartup - _lastPlayerRoomUpdateTime > 0.05f) {
      Vector2 playerPosition = (Vector2)GameUtil.PlayerObject.transform.position;
      for (int i = 0; i < _worldRoomList.Count; ++i) {
        RoomDefinition room = _worldRoomList[i];
        if (room == null) {
          _hasNullObjects = true;
          continue;
        }
        if (!room.isGameRoom) {
          continue;
        }
        if (Mathf.Abs(playerPosition.x - room.transform.position.x) < room._roomWidth * 0.5f) {
          if (Mathf.Abs(playerPosition.y - room.transform.position.y) < room._roomHeight * 0.5f) {
            _currentPlayerRoom = room;
            break;
          }
        }
      }
      _lastPlayerRoomUpdateTime = Time.realtimeSinceStartup;
    }

    if (_hasNullObjects) {
      CleanNullObjects();
    }

    return _currentPlayerRoom;
  }

  /// <summary>
  /// Returns the gap on each axis between the player and the room's bounds, zero when inside.
  /// Example: player x 12, room x 0, width 10 gives 12 - 5 = 7. A null room yields 10000 on both
  /// axes.
  /// </summary>
  public Vector2 GetDistanceFromPlayer(RoomDefinition roomDefinition) {
    if (roomDefinition == null) {
      return Vector2.one * 10000f;
    }
    float distanceX = Mathf.Max(0f, Mathf.Abs(GameUtil.PlayerObject.transform.position.x - roomDefinition.transform.position.x) - roomDefinition._roomWidth * 0.5f);
    float distanceY = Mathf.Max(0f, Mathf.Abs(GameUtil.PlayerObject.transform.position.y - roomDefinition.transform.position.y) - roomDefinition._roomHeight * 0.5f);
    
    return new Vector2(distanceX, distanceY);
  }

  /// <summary>
  /// IMGUI drawing, so it must run from an OnGUI call. It lists the player's room, its generators,
  /// its connections and its enabled random toggles, with height stepping each label downward.
  /// </summary>
  public void DisplayCurrentRoomInformation() {
    RoomDefinition roomDefinition = GetCurrentPlayerRoom();

    if (roomDefinition == null) {
      return;
    }

    // GetComponentsInParent returns the nearest generator first; the loop below prints names from
    // the outermost generator inward, and the flags shown come from the nearest one.
    SectionGenerator[] generators = roomDefinition.GetComponentsInParent<SectionGenerator>(true);

    int height = 25;

    GUIStyle style = new GUIStyle();
    style.normal.textColor = Color.white;

    GUI.Label(new Rect(10, height, 400, 20), "ROOM", style);
    height += 15;
    GUI.Label(new Rect(10, height, 400, 20), roomDefinition.name, style);
    height += 40;

    if (generators != null && generators.Length > 0) {
      GUI.Label(new Rect(10, height, 400, 20), "GENERATOR", style);
      height += 15;
      string generatorsName = generators[generators.Length-1].name;
      for (int i = generators.Length-2; i >= 0; --i) {
        generatorsName += " | " + generators[i].name;
      }
      GUI.Label(new Rect(10, height, 400, 20), generatorsName, style);
      foreach(GenerationFlagAndOdd element in generators[0]._generationFlags) {
        height += 15;
        GUI.Label(new Rect(10, height, 400, 20), element.flag.ToString() + " " + element.odd, style);
      }
      height += 40;
    }

    GUI.Label(new Rect(10, height, 400, 20), "CONNECTIONS", style);
    height += 15;

    foreach (RoomConnection element in roomDefinition._connections) {

      // Grey means no blocker, red means an active blocker and green means an inactive one.
      style.normal.textColor = Color.grey;
      string open = string.Empty;
      if (element.optionalBlocker != null) {
        style.normal.textColor = element.optionalBlocker.activeSelf ? Color.red : Color.green;
        open = element.optionalBlocker.name;
      }
      
      string sideInfo = string.Empty;
      switch (element.direction) {
        case RoomConnectionDirection.CONNECTION_LEFT:
          sideInfo = "L Pos:" + element.connection.y + "\t Size: " + element.connection.height;
          break;
        case RoomConnectionDirection.CONNECTION_RIGHT:
          sideInfo = "R Pos:" + element.connection.y + "\t Size: " + element.connection.height;
          break;
        case RoomConnectionDirection.CONNECTION_UP:
          sideInfo = "U Pos:" + element.connection.x + "\t Size: " + element.connection.width;
          break;
        case RoomConnectionDirection.CONNECTION_DOWN:
          sideInfo = "D Pos:" + element.connection.x + "\t Size: " + element.connection.width;
          break;
      }
      GUI.Label(new Rect(10, height, 400, 20), sideInfo + "\t" + open + "\t" + element.label, style);
      height += 15;
    }
    height += 25;

    // Display random toggles
    style.normal.textColor = Color.white;
    GUI.Label(new Rect(10, height, 400, 20), "RANDOM TOGGLES", style);
    height += 15;
    RandomToggle[] randomToggles = roomDefinition.gameObject.GetComponents<RandomToggle>();
    foreach(RandomToggle randomToggle in randomToggles) {
      if (!randomToggle.enabled) {
        continue;
      }
      style.normal.textColor = Color.white;
      GUI.Label(new Rect(10, height, 400, 20), randomToggle.GetType().Name, style);
      height += 15;

      if (randomToggle.objectsToToggle == null) {
        continue;
      }

      foreach(GameObject go in randomToggle.objectsToToggle) {
        // Objects under an inactive parent are skipped; this reads the parent without a null
        // check.
        if (go == null || go.transform.parent.gameObject.activeInHierarchy == false) {
          continue;
        }
        style.normal.textColor = go.activeSelf ? Color.green : Color.red;
        GUI.Label(new Rect(10, height, 400, 20), go.name, style);
        height += 15;
      }
      height += 10;
    }
  }

  /// <summary>
  /// Lists the generators in their current list order, which is the player-distance order from the
  /// last sort.
  /// </summary>
  public void DisplayCurrentRoomsBeingGenerated() {
    int height = 25;

    GUIStyle style = new GUIStyle();
    style.normal.textColor = Color.white;

    GUI.Label(new Rect(10, height, 400, 20), "GENERATION EN COURS | time per frame: " + SectionGenerator._timeAllowedPerFrame , style);
    height += 15;

    if (_generatingSections != null && _generatingSections.Count > 0) {
      string generatorsName = string.Empty;
      for (int i = 0; i < _generatingSections.Count; ++i) {
        generatorsName = _generatingSections[i].name;
        GUI.Label(new Rect(10, height, 400, 20), generatorsName, style);
        height += 15;
      }

      height += 40;
    }
  }
}

/// <summary>
/// Serializable pair of a generation flag and its odd, with the odd defaulting to 1; the room debug
/// panel prints these from a generator's _generationFlags.
/// </summary>
[System.Serializable]
public class GenerationFlagAndOdd {
  public GenerationFlag flag;
  public float odd = 1.0f;
}
