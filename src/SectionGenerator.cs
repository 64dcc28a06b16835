/*
 * Fills a rectangular meta room with rooms drawn from loaded room bundles. GenerateSection
 * collects constraints, loads the bundles and builds weighted room tables. GenerateSectionInternal
 * then searches over SectionDefinition layouts, which are queued in _searchStack and bucketed by
 * how many constraints they break. GenerateSectionFromBestDefinition instantiates the chosen
 * layout and runs nested generators found on the spawned rooms; the nested generators share the
 * top generator through _metaGenerator for used unique rooms and the reward level. Each run first
 * waits for a lock from GenerationCoordinator, then runs as a coroutine in play mode or is drained
 * synchronously in the editor. A play-mode run records room save states, which ApplyGenerationSave
 * and RecreateSavedGeneration later rebuild without searching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Generation can also run in the editor, so each step branches on Application.isPlaying to choose
/// Destroy or DestroyImmediate, and a coroutine or synchronous enumeration.
/// </summary>
[ExecuteInEditMode]
public class SectionGenerator : MonoBehaviour
{
    /// <summary>
    /// When set, GenerateSectionInternal reuses _randomSeed after the first run instead of taking a
    /// new seed from the clock.
    /// </summary>
    public bool _lockRandomSeed;
    /// <summary>
    /// Default minimum room distance for each connector pair that has no entry in
    /// _connectorPairsDistanceOverride.
    /// </summary>
    public int _minNbRoomBetweenConnectors;
    /// <summary>
    /// When true, ClosedSectionConstraint is moved out of the creation constraints into a second
    /// search pass over the first clean layout.
    /// </summary>
    private bool _hasFinishingRooms;
    /// <summary>
    /// Upper bound on expansion rounds in each RunRoomSearchAlgorithm call.
    /// </summary>
    public int _maxNbIterations = 75;
    /// <summary>
    /// Number of child layouts tried per expansion round; it also caps the random bucket range in
    /// GetNextSearchItem half of the time.
    /// </summary>
    public int _nbOptionsPerIter = 25;
    /// <summary>
    /// A round uses the best bucket when Random.value exceeds this ratio, so with 0.7 about 30% of
    /// rounds are best-first and the rest pick a random bucket.
    /// </summary>
    public float _randomSearchRatio = 0.7f;
    /// <summary>
    /// Seed actually used; it is overwritten from clock ticks unless the seed is locked and a
    /// previous run exists.
    /// </summary>
    public int _randomSeed = -1;
    /// <summary>
    /// Per-label-pair distance rules; GenerateSection logs any label that matches no section
    /// connector.
    /// </summary>
    public List<ConnectorPairMinDistance> _connectorPairsDistanceOverride = new List<ConnectorPairMinDistance>();
    /// <summary>
    /// Passed down to nested generators as their displayMetaRooms argument.
    /// </summary>
    public bool _displayMetaRoom;
    /// <summary>
    /// Decides, for the current run, whether meta room children stay active; StartGeneration sets
    /// it to false and the parent sets it through GenerateSection.
    /// </summary>
    private bool _displayMetaRooms;
    /// <summary>
    /// When false, spawned rooms that carry their own SectionGenerator are left ungenerated.
    /// </summary>
    public bool _generateChildMetaRooms = true;
    [Tooltip("Used by chest to select their loot (maybe other uses?")]
    public int _rewardLevel;
    /// <summary>
    /// Time budget in seconds; play mode allows 30% of it per search attempt, and the editor allows
    /// the full budget from the start of GenerateSectionInternal.
    /// </summary>
    public float _maxTimeBeforeFailure = 5f;
    /// <summary>
    /// Forwarded to SectionDefinition.AddNewSectionRoom for existing rooms and for each randomly
    /// added room.
    /// </summary>
    public float _optionalConnectionsLinkRate = 1f;
    /// <summary>
    /// Bundles to load and draw rooms from, each with a weight multiplier.
    /// </summary>
    public List<BundleConfig> _roomBundleConfigs = new List<BundleConfig>();
    /// <summary>
    /// Given to RoomDefinition.PrepareRoom and merged into nested generators, with odds multiplied
    /// for flags present in both.
    /// </summary>
    public List<GenerationFlagAndOdd> _generationFlags = new List<GenerationFlagAndOdd>();
    [Tooltip("These objects will not be disabled after a section generation")]
    public List<GameObject> _independentsFromGeneration = new List<GameObject>();

    /// <summary>
    /// RoomDefinition on this GameObject; its width and height bound the section, and its
    /// connections become the section connectors.
    /// </summary>
    private RoomDefinition _metaRoom;
    /// <summary>
    /// Connector rooms built from the meta room; the first one is the partner in the connector
    /// constraints added for existing rooms.
    /// </summary>
    private List<RoomDefinition> _sectionConnectors = new List<RoomDefinition>();
    /// <summary>
    /// Pre-placed rooms under this object that seed the root layout.
    /// </summary>
    private RoomDefinition[] _existingRoomDefinitions;
    /// <summary>
    /// Cumulative weight table: each key is the running sum of probability factors, so a room's
    /// share is its key minus the previous key.
    /// </summary>
    private List<KeyValuePair<float, RoomDefinition>> _rooms = new List<KeyValuePair<float, RoomDefinition>>();
    /// <summary>
    /// Rebuilt on every run; LoadAvailableSectionRooms appends required-room and exclusive-unique
    /// constraints to it.
    /// </summary>
    private List<IGenerationConstraint> _creationConstraints = new List<IGenerationConstraint>();
    /// <summary>
    /// Constraints added only for the finishing pass.
    /// </summary>
    private List<IGenerationConstraint> _finishingConstraints = new List<IGenerationConstraint>();
    /// <summary>
    /// The list that CheckBrokenConstraints and PreEvaluateNewRoom evaluate; it is re-sorted by
    /// priority on each attempt.
    /// </summary>
    private List<IGenerationConstraint> _activeConstraints = new List<IGenerationConstraint>();

    // Shortcut cache that associate an unique identifier with all rooms that hold such connection
    private Dictionary<int, List<KeyValuePair<float, RoomDefinition>>> _connectionRooms = new Dictionary<int, List<KeyValuePair<float, RoomDefinition>>>();
    /// <summary>
    /// Unique rooms already spawned anywhere in this generation tree; only the top generator's set
    /// is read or written.
    /// </summary>
    private HashSet<RoomDefinition> _usedUniqueRooms = new HashSet<RoomDefinition>();

    /// <summary>
    /// True between the start of StartGeneration or ApplyGenerationSave and their end, so OnDestroy
    /// knows to unregister and free the bundle cache.
    /// </summary>
    private bool _isGenerating;

    // Search items grouped by their number of broken constraints, fewest first
    private SortedList<int, List<SectionDefinition>> _searchStack = new SortedList<int, List<SectionDefinition>>();
    /// <summary>
    /// Hash keys of the layouts produced in the current search, so AddRandomRoomToSection can
    /// reject repeats; cleared together with the stack.
    /// </summary>
    private HashSet<int> _exploredDefinitions = new HashSet<int>();

    /// <summary>
    /// -1 means no run has happened yet, which lets a locked seed be drawn once.
    /// </summary>
    private int _previousSeed = -1;

    /// <summary>
    /// Room save states, filled by CalculateGenerationSave or replaced by ApplyGenerationSave.
    /// </summary>
    private List<RoomStateSave> _savedGeneration = new List<RoomStateSave>();

    /// <summary>
    /// Serialized so that the holder from an earlier editor run is found and destroyed on the next
    /// generation.
    /// </summary>
    [SerializeField, HideInInspector] private GameObject _generatedSectionHolder;
    /// <summary>
    /// Chosen layout; a parent generator reads it after this nested generator finishes.
    /// </summary>
    private SectionDefinition _bestDefinition;

    /// <summary>
    /// Top generator of the tree; a top-level run points it at itself.
    /// </summary>
    private SectionGenerator _metaGenerator;

    /// <summary>
    /// Start of the current timeout window used by IsTimeElapsed.
    /// </summary>
    private float _generationStartTime;

    public static float _timeAllowedPerFrame = 0.008f; // 8 millisec

    /// <summary>
    /// In play mode, passing canTimeOut false restarts the window and reports false. Passing true
    /// times out after 30% of _maxTimeBeforeFailure, for example 1.5 s for 5 s. In the editor the
    /// flag is ignored, and the full budget counts from the start time set in
    /// GenerateSectionInternal.
    /// </summary>
    private bool IsTimeElapsed(bool canTimeOut)
    {
        if (Application.isPlaying)
        {
            if(!canTimeOut)
            {
                _generationStartTime = Time.realtimeSinceStartup;
                return false;
            }
            return Time.realtimeSinceStartup - _generationStartTime > _maxTimeBeforeFailure * 0.3f;
        }
        else
        {
            return Time.realtimeSinceStartup - _generationStartTime > _maxTimeBeforeFailure;
        }
    }

    /// <summary>
    /// Keeps a coroutine suspended until GenerationCoordinator grants this generator the generation
    /// lock; Unity polls keepWaiting every frame, so TryLockingGeneration is retried until it
    /// succeeds.
    /// </summary>
    private class WaitForGenerationTurn : CustomYieldInstruction
    {
        private SectionGenerator _sectionGenerator;

        public WaitForGenerationTurn(SectionGenerator sectionGenerator)
        {
            _sectionGenerator = sectionGenerator;
        }

        public override bool keepWaiting
        {
            get
            {
                // Stays true while the coordinator refuses the lock.
                return !GenerationCoordinator.GetInstance().TryLockingGeneration(_sectionGenerator);
            }
        }
    }

    public SectionGenerator metaGenerator
    {
        get
        {
            return _metaGenerator;
        }
    }

    public RoomDefinition metaRoom
    {
        get { return _metaRoom; }
    }

    /// <summary>
    /// Nested sections report the top generator's reward level, so the whole tree shares one value.
    /// </summary>
    public int rewardLevel
    {
        get
        {
            return _metaGenerator != null ? _metaGenerator._rewardLevel : _rewardLevel;
        }
    }

    /// <summary>
    /// Runs in a fixed order: clear caches, gather existing rooms, hide meta children, create
    /// connectors, rebuild the holder and add constraints. Then it loads the bundles, builds the
    /// room tables, searches, instantiates the result and clears the caches again. Constraints are
    /// created before the room tables are built because LoadAvailableSectionRooms appends its own
    /// constraints to the same list.
    /// </summary>
    private IEnumerator GenerateSection()
    {
        float startTime = Time.realtimeSinceStartup;
        // Clears state left from an earlier run; without this, constraints would pile up across
        // runs.
        FreeCaches();

        _existingRoomDefinitions = GetComponentsInChildren<RoomDefinition>(true);
        // That should remove rooms created by other section generators
        _existingRoomDefinitions = _existingRoomDefinitions.Where(p => p != null && ((p.transform.parent == transform) || (p.transform.parent != null && p.transform.parent.parent == transform && p.transform.parent.GetComponent<RoomCopy>() != null))).ToArray();

        _metaRoom = GetComponent<RoomDefinition>();
        // Scale adjustments are removed before the meta room's size is read for the holder offset
        // and the size constraint.
        _metaRoom.RemoveAdjustedScaling();
        for (int i = 0; i < _metaRoom.transform.childCount; i++)
        {
            // A meta room child stays visible only when meta rooms are displayed or the child is
            // listed as independent.
            _metaRoom.transform.GetChild(i).gameObject.SetActive(_displayMetaRooms || _independentsFromGeneration.Contains(_metaRoom.transform.GetChild(i).gameObject));
        }
        // For each room instance connector component to act as a section connector
        _sectionConnectors = _metaRoom.CreateConnectorsRoomDefinition();

        // Validation only logs; an invalid label then simply never matches in the pair loop below.
        foreach (ConnectorPairMinDistance connectorOverride in _connectorPairsDistanceOverride)
        {
            if(_sectionConnectors.Find(p => p.connectionLabel == connectorOverride.label1) == null)
            {
                Debug.LogError("Connector distance override: " + connectorOverride.label1 + "in " + gameObject.name + " is invalid");
            }
            if (_sectionConnectors.Find(p => p.connectionLabel == connectorOverride.label2) == null)
            {
                Debug.LogError("Connector distance override: " + connectorOverride.label2 + "in " + gameObject.name + " is invalid");
            }
        }

        // Removes the previous output before building a new holder; in play mode Destroy takes
        // effect at the end of the frame.
        if (_generatedSectionHolder != null)
        {
            if (Application.isPlaying)
            {
                Destroy(_generatedSectionHolder);
            }
            else
            {
                DestroyImmediate(_generatedSectionHolder);
            }
        }
        _generatedSectionHolder = new GameObject("GeneratedSection");
        _generatedSectionHolder.transform.parent = transform;
        // Shifted by half the meta room's size; rooms are later placed at their position plus half
        // their own size, so SectionRoom positions are measured from this corner.
        _generatedSectionHolder.transform.localPosition = new Vector3(-_metaRoom._roomWidth / 2f, -_metaRoom._roomHeight / 2f, 0f);
        _generatedSectionHolder.transform.localScale = Vector3.one;

        // Base constraints that every run receives.
        _creationConstraints.Add(new SectionSizeContraint(_metaRoom._roomWidth, _metaRoom._roomHeight));
        _creationConstraints.Add(new NoOverlapConstraint());
        _creationConstraints.Add(new NoBlockedConnectionConstraint());
        _creationConstraints.Add(new NoIdenticalNeighborsConstraint());
        _creationConstraints.Add(new MinRoomUsedConnectionConstraint());
        // Connector-distance and closed-section constraints are added only when the meta room has
        // connections.
        if (_metaRoom._connections.Count > 0)
        {
            // Unique combinations !
            for (int i = 0; i < _sectionConnectors.Count; i++)
            {
                for (int j = i + 1; j < _sectionConnectors.Count; j++)
                {
                    RoomDefinition room1 = _sectionConnectors[i];
                    RoomDefinition room2 = _sectionConnectors[j];
                    // An override matches a pair in either label order.
                    ConnectorPairMinDistance connectorOverride = _connectorPairsDistanceOverride.Find(p => (p.label1 == room1.connectionLabel && p.label2 == room2.connectionLabel) || (p.label2 == room1.connectionLabel && p.label1 == room2.connectionLabel));
                    int minDistance = connectorOverride == null ? _minNbRoomBetweenConnectors : connectorOverride.minRoomDistance;
                    // Without an override there is no maximum, and 0 is passed through.
                    int maxDistance = connectorOverride == null ? 0 : connectorOverride.maxRoomDistance;

                    // Pairs with no distance rule are skipped except those involving connector 0.
                    // For example, with a default of 0 and no overrides only (0,1) and (0,2) get
                    // constraints, so every other connector is tied to the first one.
                    if (minDistance > 0 || maxDistance > 0 || i == 0)
                    {
                        _creationConstraints.Add(new SectionConnectorsConstraint(room1, room2, minDistance, maxDistance));
                    }
                }
            }

            // Each existing room that has connections gets a constraint towards the main room,
            // with minimum 0 and maximum 10000.
            for (int i = 0; i < _existingRoomDefinitions.Length; i++)
            {
                if (_existingRoomDefinitions[i]._connections.Count > 0)
                {
                    RoomDefinition otherRoom = _existingRoomDefinitions[i];
                    // The first section connector, or the first existing room when there are no
                    // connectors.
                    RoomDefinition mainRoom = _sectionConnectors.Count > 0 ? _sectionConnectors[0] : _existingRoomDefinitions[0];
                    if (otherRoom != mainRoom)
                    {
                        _creationConstraints.Add(new SectionConnectorsConstraint(otherRoom, mainRoom, 0, 10000));
                    }
                }
            }

            // With finishing rooms, ClosedSectionConstraint(false) waits for the finishing pass;
            // otherwise ClosedSectionConstraint(true) joins the creation constraints.
            if(_hasFinishingRooms)
            {
                _finishingConstraints.Add(new ClosedSectionConstraint(false));
            }
            else
            {
                _creationConstraints.Add(new ClosedSectionConstraint(true));
            }
        }

        // Constraint components on this GameObject join the creation constraints.
        foreach(BaseGenerationConstraint baseConstraint in GetComponents<BaseGenerationConstraint>())
        {
            _creationConstraints.Add(baseConstraint);
        }

        // Bundle loading is awaited as a nested coroutine in play mode and drained in place in the
        // editor.
        if (Application.isPlaying)
        {
            yield return StartCoroutine(LoadRoomBundles(_roomBundleConfigs));
        }
        else
        {
            GameUtil.RunThroughEnumerator(LoadRoomBundles(_roomBundleConfigs));
        }

        yield return null;
        // Runs only after the bundles are loaded, because it reads them from RoomBundleCache.
        LoadAvailableSectionRooms(_roomBundleConfigs);
        // The search itself runs synchronously and does not yield.
        GenerateSectionInternal();

        // Reset every room
        if (_existingRoomDefinitions != null)
        {
            // Undoes the AdjustForScale applied to existing rooms while the root layout was built.
            foreach (RoomDefinition room in _existingRoomDefinitions)
            {
                if (room != null)
                {
                    room.RemoveAdjustedScaling();
                }
            }
        }

        // Instantiation happens only when a layout was chosen.
        if (_bestDefinition != null)
        {
            if (Application.isPlaying)
            {
                yield return StartCoroutine(GenerateSectionFromBestDefinition());
            }
            else
            {
                GameUtil.RunThroughEnumerator(GenerateSectionFromBestDefinition());
            }
            // Releases the chosen layout back to the coordinator pool once its rooms are built; it
            // must not be used after this. A nested section keeps its layout, which the parent still
            // reads for the unique rooms it used.
            if (_metaGenerator == this) GenerationCoordinator.GetInstance().ReleaseSectionDefinition(_bestDefinition);
        }

        // Drops per-run references once nested sections have finished with the shared tables.
        FreeCaches();
        Debug.Log("Time to generate " + gameObject.name + " " + (Time.realtimeSinceStartup - startTime));

        GenerationCoordinator.GetInstance().PrintCacheDebug();
    }

    /// <summary>
    /// After Destroy the field still refers to the object, which Unity's null comparison then
    /// treats as null.
    /// </summary>
    public void ClearGeneratedContent()
    {
        if (_generatedSectionHolder != null)
        {
            if (Application.isPlaying)
            {
                Destroy(_generatedSectionHolder);
            }
            else
            {
                DestroyImmediate(_generatedSectionHolder);
            }
        }
    }

    /// <summary>
    /// Recoloring is tied to LevelReady here and detached in OnDestroy.
    /// </summary>
    void Start()
    {
        LevelLoader.GetInstance().LevelReady += ApplySectionRecoloring;
    }

    /// <summary>
    /// When destroyed mid-generation, undoes the registration and the bundle cache use taken by
    /// StartGeneration or ApplyGenerationSave.
    /// </summary>
    void OnDestroy()
    {
        if (_isGenerating)
        {
            GenerationCoordinator.GetInstance().RemoveGeneratingSection(this);
            RoomBundleCache.GetInstance().FreeBundleCache();
        }
        LevelLoader.GetInstance().LevelReady -= ApplySectionRecoloring;
    }

    /// <summary>
    /// Entry point for a top-level generation. UseBundleCache and AddGeneratingSection are matched
    /// by FreeBundleCache and RemoveGeneratingSection at the end, and nothing is touched before the
    /// coordinator lock is granted.
    /// </summary>
    public IEnumerator StartGeneration()
    {
        _isGenerating = true;
        RoomBundleCache.GetInstance().UseBundleCache();
        GenerationCoordinator.GetInstance().AddGeneratingSection(this);

        // Suspends until the coordinator grants the lock.
        yield return new WaitForGenerationTurn(this);
        _metaGenerator = this;
        _displayMetaRooms = false;

        if (Application.isPlaying)
        {
            yield return StartCoroutine(GenerateSection());
        }
        else
        {
            GameUtil.RunThroughEnumerator(GenerateSection());
        }

        // Balances the registration made at the start.
        GenerationCoordinator.GetInstance().RemoveGeneratingSection(this);
        RoomBundleCache.GetInstance().FreeBundleCache();

        // Save the result after the generation so that the player can recreate the same level when he dies
        if(Application.isPlaying)
        {
            CalculateGenerationSave();
        }

        _isGenerating = false;
    }

    /// <summary>
    /// Starts StartGeneration as a coroutine in play mode, or drains it synchronously in the
    /// editor.
    /// </summary>
    public void EditorStartGeneration()
    {
        if (Application.isPlaying)
        {
            StartCoroutine(StartGeneration());
        }
        else
        {
            GameUtil.RunThroughEnumerator(StartGeneration());
        }
    }

    /// <summary>
    /// Used for nested sections; a null metaGenerator makes this generator its own top. It returns
    /// a Coroutine in play mode so the parent can yield on it, and null in the editor after the run
    /// has already finished. Unlike StartGeneration, it neither waits for the coordinator lock nor
    /// registers with the coordinator.
    /// </summary>
    public Coroutine GenerateSection(SectionGenerator metaGenerator, bool displayMetaRooms)
    {
        if(metaGenerator == null)
        {
            _metaGenerator = this;
        }
        else
        {
            _metaGenerator = metaGenerator;
        }
        _displayMetaRooms = displayMetaRooms;
        if(Application.isPlaying)
        {
            return StartCoroutine(GenerateSection());
        }
        else
        {
            GameUtil.RunThroughEnumerator(GenerateSection());
            return null;
        }
    }

    /// <summary>
    /// Returns every queued definition to the coordinator pool, then empties the stack and the
    /// explored hashes.
    /// </summary>
    private void ClearSearchStack()
    {
        foreach(int brokenConstraint in _searchStack.Keys)
        {
            for (int i = 0; i < _searchStack[brokenConstraint].Count; i++)
			{
                GenerationCoordinator.GetInstance().ReleaseSectionDefinition(_searchStack[brokenConstraint][i]);
			}
        }
        _searchStack.Clear();
        _searchStack = new SortedList<int, List<SectionDefinition>>();
        _exploredDefinitions.Clear();
    }

    /// <summary>
    /// Resets per-run state. It does not touch _bestDefinition, _sectionConnectors or
    /// _existingRoomDefinitions.
    /// </summary>
    private void FreeCaches()
    {
        _creationConstraints.Clear();
        _finishingConstraints.Clear();
        _activeConstraints.Clear();
        ClearSearchStack();
        _rooms.Clear();
        _connectionRooms.Clear();
        _usedUniqueRooms.Clear();
    }

    /// <summary>
    /// A modifier of 0 or less is ignored when weights are computed.
    /// </summary>
    [Serializable]
    public class BundleConfig
    {
        public string bundleName;
        public float bundleProbabilityModifier;
    }

    /// <summary>
    /// A maxRoomDistance of 0 is passed to the constraint unchanged.
    /// </summary>
    [Serializable]
    public class ConnectorPairMinDistance
    {
        public string label1;
        public string label2;
        public int minRoomDistance;
        public int maxRoomDistance;
    }

    /// <summary>
    /// Starts every bundle load first, then polls the operations. A null operation means there is
    /// nothing to wait for and costs one frame. The method finishes after all operations are done
    /// and one end-of-frame wait.
    /// </summary>
    private IEnumerator LoadRoomBundles(List<BundleConfig> roomBundles)
    {
        List<AsyncOperation> asyncs = new List<AsyncOperation>();
        foreach(BundleConfig roomBundleConfig in roomBundles)
        {
            string roomBundleName = roomBundleConfig.bundleName;
            AsyncOperation async = RoomBundleCache.GetInstance().LoadBundle(roomBundleName);
            if(async != null)
            {
                async.allowSceneActivation = true;
                asyncs.Add(async);
            }
            else
            {
                yield return null;
            }
        }

        if(asyncs.Count > 0)
        {
            // Only the head is checked, so an operation that finishes early is removed once it
            // reaches the front.
            while(asyncs.Count > 0)
            {
                if(asyncs[0].isDone)
                {
                    asyncs.RemoveAt(0);
                }
                else
                {
                    yield return null;
                }
            }
        }
        else
        {
            // Ensures at least one frame passes even when no load was pending.
            yield return null;
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Builds the cumulative tables. For example, room A with factor 1 and room B with factor 2 get
    /// keys 1 and 3, and a draw of Random.value × 3 picks A when the result is at most 1.
    /// </summary>
    private void LoadAvailableSectionRooms(List<BundleConfig> roomBundles)
    {
        foreach (BundleConfig roomBundleConfig in roomBundles)
        {
            RoomBundle roomBundle = RoomBundleCache.GetInstance().GetBundle(roomBundleConfig.bundleName);
            RoomDefinition[] roomDefinitions = roomBundle.GetComponentsInChildren<RoomDefinition>(true);
            Dictionary<ExclusiveUniques, UniqueRoomConstraint> uniqueConstraintsFromExclusives = new Dictionary<ExclusiveUniques, UniqueRoomConstraint>();
            foreach (RoomDefinition room in roomDefinitions)
            {
                // Skips null or inactive rooms, and rooms outside the headers holder when the
                // bundle defines one.
                if (room == null || !room.gameObject.activeSelf || (roomBundle._headersHolder != null && !room.transform.IsChildOf(roomBundle._headersHolder.transform)))
                {
                    continue;
                }
                // We don't add copies as usable roomDefinition from room bundle
                if (room.transform.parent.GetComponentInParent<RoomDefinition>() != null)
                {
                    continue;
                }
                // Don't reload used unique room in subsections
                if (room._isUnique && _metaGenerator._usedUniqueRooms.Contains(room))
                {
                    continue;
                }

                // Each required room gets its own constraint.
                if (room._isRequired)
                {
                    _creationConstraints.Add(new RequiredRoomConstraint(room));
                }

                // Resets and then reapplies the scale so the room's dimensions match its local
                // scale.
                room.RemoveAdjustedScaling();
                room.AdjustForScale(room.transform.localScale);

                // Only one unique room per exclusive group can appear
                if (room._isUnique)
                {
                    // One UniqueRoomConstraint is created per ExclusiveUniques group in each
                    // bundle, and its choice list collects every unique room of that group. Unique
                    // rooms outside a group get no constraint here.
                    ExclusiveUniques exclusiveUniques = room.transform.parent.GetComponent<ExclusiveUniques>();
                    if (exclusiveUniques != null)
                    {
                        if (!uniqueConstraintsFromExclusives.ContainsKey(exclusiveUniques))
                        {
                            uniqueConstraintsFromExclusives.Add(exclusiveUniques, new UniqueRoomConstraint(new List<RoomDefinition>()));
                            _creationConstraints.Add(uniqueConstraintsFromExclusives[exclusiveUniques]);
                        }
                        uniqueConstraintsFromExclusives[exclusiveUniques]._uniqueRoomChoices.Add(room);
                    }
                }

                // Non-positive modifiers are ignored. For example, a room modifier of 2 with a
                // bundle modifier of 0.5 gives 1, and a room modifier of 0 with a bundle modifier
                // of 3 gives 3.
                float probabilityFactor = 1f;
                if(room._roomProbabilityModifier > 0f)
                {
                    probabilityFactor *= room._roomProbabilityModifier;
                }
                if(roomBundleConfig.bundleProbabilityModifier > 0f)
                {
                    probabilityFactor *= roomBundleConfig.bundleProbabilityModifier;
                }

                room.PrepareRoom(_generationFlags);
                room.SetRoomPath(roomBundleConfig.bundleName, room.name);

                // The factor is always positive, so the keys rise strictly and the table stays
                // sorted.
                float newItemValue = _rooms.Count > 0 ? _rooms[_rooms.Count - 1].Key + probabilityFactor : probabilityFactor;
                _rooms.Add(new KeyValuePair<float, RoomDefinition>(newItemValue, room));
                // A room is listed once for every connection it has, so two connections of the
                // same type give it double weight in that type's table.
                foreach (RoomConnection connection in room._connections)
                {
                    if (!_connectionRooms.ContainsKey(connection.connectionType))
                    {
                        _connectionRooms.Add(connection.connectionType, new List<KeyValuePair<float, RoomDefinition>>());
                    }
                    newItemValue = _connectionRooms[connection.connectionType].Count > 0 ? _connectionRooms[connection.connectionType][_connectionRooms[connection.connectionType].Count - 1].Key + probabilityFactor : probabilityFactor;
                    _connectionRooms[connection.connectionType].Add(new KeyValuePair<float, RoomDefinition>(newItemValue, room));
                }
            }
        }
    }

    /// <summary>
    /// Seeds the RNG and builds a root layout from the connectors and existing rooms. It then
    /// repeats searches until one finds a layout with zero broken constraints or time runs out,
    /// stores the result in _bestDefinition and releases the root.
    /// </summary>
    private void GenerateSectionInternal()
    {
        // The cast to int keeps only the low 32 bits of the clock ticks.
        if (!_lockRandomSeed || _previousSeed == -1)
        {
            _randomSeed = (int)DateTime.Now.Ticks;
        }
        UnityEngine.Random.InitState(_randomSeed);
        _previousSeed = _randomSeed;
        _generationStartTime = Time.realtimeSinceStartup;

        _activeConstraints = new List<IGenerationConstraint>(_creationConstraints);

        // A SectionDefinition with no child is the root of the search tree
        // Its role is to save the connections we want to fill in the new generation
        SectionDefinition rootDefinition = GenerationCoordinator.GetInstance().CreateSectionDefinition();
        // Add section connectors to the root definition so that they act as generation constraints
        foreach (RoomDefinition sectionConnector in _sectionConnectors)
        {
            // Connectors sit at their local positions and are added with a link rate of 1.
            SectionDefinition.SectionRoom connectorSectionRoom = GenerationCoordinator.GetInstance().CreateSectionRoom(sectionConnector, sectionConnector.transform.localPosition);
            rootDefinition.AddNewSectionRoom(connectorSectionRoom, _metaRoom._roomWidth, _metaRoom._roomHeight, 1f);
        }

        foreach (RoomDefinition room in _existingRoomDefinitions)
        {
            // Converts the room's world centre into an offset from the holder corner minus half
            // its size, matching the placement formula used when rooms are instantiated.
            Vector3 relativePos = room.transform.position - _generatedSectionHolder.transform.position - new Vector3(room._roomWidth / 2f, room._roomHeight / 2f);
            SectionDefinition.SectionRoom sectionRoom = GenerationCoordinator.GetInstance().CreateSectionRoom(room, relativePos);
            room.RemoveAdjustedScaling();
            room.AdjustForScale(room.transform.localScale);
            room.PrepareRoom();
            rootDefinition.AddNewSectionRoom(sectionRoom, _metaRoom._roomWidth, _metaRoom._roomHeight, _optionalConnectionsLinkRate);
            // We link existing room connections to the exit as they are final connections
            if (sectionRoom.GetAvailableConnections().Count > 0 && sectionRoom.neighbors.Count == 0 && _sectionConnectors.Count > 0)
            {
                _activeConstraints.Add(new SectionConnectorsConstraint(sectionRoom.room, _sectionConnectors[0], 0, 10000));
            }
        }

        // Set when the starting definition is invalid
        bool hasInvalidGenerationDef = false;

        // In play mode IsTimeElapsed(false) restarts the window and returns false, so this loop
        // ends through its breaks; in the editor it also stops once the full budget has passed.
        while (!IsTimeElapsed(false))
        {
            // SpecialRoomConstraint components are prepared with the connectors on every attempt,
            // before priorities are sorted.
            SpecialRoomConstraint[] specialConstraints = GetComponents<SpecialRoomConstraint>();
            foreach(SpecialRoomConstraint specialConstraint in specialConstraints)
            {
                specialConstraint.PrepareConstraint(_sectionConnectors);
            }

            // Re-sort list based on priority each time as it can be changed in generation
            _activeConstraints = _creationConstraints.OrderByDescending(p => p.GetPriority()).ToList();

            SectionDefinition bestDefinition = null;
            // int.MaxValue stands for no layout found.
            int definitionBrokenConstraintCount = int.MaxValue;

            // Solve connection problems
            while (!IsTimeElapsed(true))
            {
                // Each retry starts with an empty stack and an empty explored set.
                ClearSearchStack();

                // Starting position is a root definition with no random room added
                AddNewSearchItem(rootDefinition, false);
                // If a hard constraint rejects the root, the stack stays empty; the failing
                // constraints are logged and generation is abandoned.
                if (_searchStack.Count == 0)
                {
                    bool invalidSolution = false;
                    int brokenConstraints = CheckBrokenConstraints(rootDefinition, out invalidSolution, true);
                    Debug.LogError("Error, starting definition for " + gameObject.name + " is invalid " + brokenConstraints);
                    hasInvalidGenerationDef = true;
                    break;
                }

                // First pass: layouts may grow through any free connection.
                RunRoomSearchAlgorithm(true, false);
                bestDefinition = GetNextSearchItem(out definitionBrokenConstraintCount);
                if(definitionBrokenConstraintCount <= 0)
                {
                    break;
                }
                // The root is kept for later retries; any other failing layout is returned to the
                // pool.
                if(bestDefinition != rootDefinition)
                {
                    GenerationCoordinator.GetInstance().ReleaseSectionDefinition(bestDefinition);
                }
            }

            if(hasInvalidGenerationDef)
            {
                break;
            }

            // When the window runs out without a clean layout, the best remaining queued layout
            // becomes the result, and its broken constraints are logged at instantiation.
            if(definitionBrokenConstraintCount > 0)
            {
                // We failed to generate section
                _bestDefinition = GetNextSearchItem(out definitionBrokenConstraintCount);
            }
            else
            {
                // The finishing pass restarts from the clean layout with the finishing constraints
                // added; it searches without growth and always from the best bucket.
                if(_hasFinishingRooms)
                {
                    ClearSearchStack();

                    _activeConstraints.AddRange(_finishingConstraints);
                    _activeConstraints = _activeConstraints.OrderByDescending(p => p.GetPriority()).ToList();
                    AddNewSearchItem(bestDefinition);

                    RunRoomSearchAlgorithm(false, true);
                    _bestDefinition = GetNextSearchItem(out definitionBrokenConstraintCount);
                }
                else
                {
                    _bestDefinition = bestDefinition;
                }

                // Stops when the finishing pass is clean or when there is no finishing pass.
                if(definitionBrokenConstraintCount <= 0 || !_hasFinishingRooms)
                {
                    break;
                }
            }
        }

        // Only the root is released; _bestDefinition is kept.
        GenerationCoordinator.GetInstance().ReleaseSectionDefinition(rootDefinition);
    }

    /// <summary>
    /// Each round pops a layout and makes up to _nbOptionsPerIter copies, each with one random room
    /// added, then queues the copies that are not rejected. The loop ends when a zero-broken bucket
    /// appears, the iteration limit is reached or time runs out.
    /// </summary>
    private void RunRoomSearchAlgorithm(bool canExpandSection, bool alwaysUseBestDefinition)
    {
        // We keep a reference on the unmodified first item of search stack (which should be empty)
        // We'll keep a reference on it in case we need to generate a section without expandable section rooms
        SectionDefinition rootDefinition = _searchStack.Values[0][0];

        for (int iter = 0; iter < _maxNbIterations && !IsTimeElapsed(true); iter++)
        {
            // No room can be spawned to satisfy further constraint ! who should save ?
            if (_searchStack.Keys[0] <= 0)
            {
                break;
            }

            // With 0.7, a draw of 0.8 uses the best bucket and a draw of 0.4 picks a random
            // bucket.
            bool useBestDefinition = UnityEngine.Random.value > _randomSearchRatio || alwaysUseBestDefinition;
            int brokenConstraints;
            SectionDefinition definition = GetNextSearchItem(out brokenConstraints, useBestDefinition);

            for (int j = 0; j < _nbOptionsPerIter && !IsTimeElapsed(true); j++)
            {
                // Each option is a pooled copy of the popped layout.
                SectionDefinition newDefinition = GenerationCoordinator.GetInstance().CreateSectionDefinition(definition);
                bool roomAdded = AddRandomRoomToSection(newDefinition, canExpandSection);
                if (roomAdded)
                {
                    AddNewSearchItem(newDefinition);
                }
                else
                {
                    GenerationCoordinator.GetInstance().ReleaseSectionDefinition(newDefinition);
                }
            }

            // The popped layout is released unless it is the root, which must survive to reseed an
            // empty stack.
            if(definition != rootDefinition)
            {
                GenerationCoordinator.GetInstance().ReleaseSectionDefinition(definition);
            }

            // Add root definition if we failed to add rooms to each definition
            if(_searchStack.Values.Count == 0)
            {
                AddNewSearchItem(rootDefinition);
            }
        }
    }

    /// <summary>
    /// Picks a room with an open connection and tries its connections in random order. For each
    /// connection it filters candidate rooms, draws one, aligns it and pre-evaluates it. The
    /// definition is modified in place, and the method returns true only for a new layout that
    /// passed pre-evaluation and was not seen before.
    /// </summary>
    private bool AddRandomRoomToSection(SectionDefinition definition, bool canExpandSection)
    {
        List<SectionDefinition.SectionRoom> allowedSectionRooms = new List<SectionDefinition.SectionRoom>(definition._rooms.Count);

        // We don't have to try randomly here
        if (canExpandSection)
        {
            // A room qualifies when it has fewer neighbours than connections and, if
            // _maxConnectionTotal is positive, fewer real neighbours than that cap; 0 or less
            // means no cap.
            for(int i = 0; i < definition._rooms.Count; i++)
            {
                SectionDefinition.SectionRoom room = definition._rooms[i];
                if (room.neighbors.Count < room.room._connections.Count)
                {
                    if(room.room._maxConnectionTotal <= 0 || room.numberRealNeighbors < room.room._maxConnectionTotal)
                    {
                        allowedSectionRooms.Add(room);
                    }
                }
            }
        }
        else
        {
            // In the finishing pass, a room qualifies when at least one of its connections has no
            // optional blocker and no neighbour.
            allowedSectionRooms = new List<SectionDefinition.SectionRoom>(definition._rooms.Count);
            // We prefer rooms with free connections
            for (int i = 0; i < definition._rooms.Count; i++)
            {
                SectionDefinition.SectionRoom room = definition._rooms[i];
                List<RoomConnection> notBlockedConnections = room.room._connections.FindAll(p => p.optionalBlocker == null);
                for(int j = 0; j < notBlockedConnections.Count; j++)
                {
                    RoomConnection connection = notBlockedConnections[j];
                    if (room.neighbors.Find(p => p.connection == connection) == null)
                    {
                        allowedSectionRooms.Add(room);
                        break;
                    }
                }
            }
        }

        // Fails when no room has an eligible connection.
        if (allowedSectionRooms.Count == 0)
        {
            return false;
        }

        SectionDefinition.SectionRoom randomSR = allowedSectionRooms[UnityEngine.Random.Range(0, allowedSectionRooms.Count)];
        List<RoomConnection> availableConnection = new List<RoomConnection>(randomSR.GetAvailableConnections());
        if(!canExpandSection)
        {
            // The finishing pass ignores connections that can be blocked.
            availableConnection.RemoveAll(p => p.optionalBlocker != null);
        }

        // Each connection is tried at most once, in random order.
        while (availableConnection.Count > 0)
        {
            int connectionIndex = UnityEngine.Random.Range(0, availableConnection.Count);
            RoomConnection connection = availableConnection[connectionIndex];
            availableConnection.RemoveAt(connectionIndex);

            int requiredConnectionType = connection.matchingConnectionType;
            // An empty list when no loaded room has the required type.
            List<KeyValuePair<float, RoomDefinition>> matchingConnectionRooms = _connectionRooms.ContainsKey(requiredConnectionType) ? _connectionRooms[requiredConnectionType] : new List<KeyValuePair<float, RoomDefinition>>();
            
            List<KeyValuePair<float, RoomDefinition>> tempRemoved = new List<KeyValuePair<float, RoomDefinition>>();
            // This list is the cached table itself, so entries are removed only temporarily and
            // put back in both branches below. Removed are unique rooms already used in this
            // layout or anywhere in the tree, and dead ends when the anchor is a connector.
            for(int i = 0; i < matchingConnectionRooms.Count; i++)
            {
                if(definition._usedUniques.Contains(matchingConnectionRooms[i].Value) ||
                    _metaGenerator._usedUniqueRooms.Contains(matchingConnectionRooms[i].Value) ||
                    (randomSR.room.isConnection && matchingConnectionRooms[i].Value.isDeadEnd))
                {
                    tempRemoved.Add(matchingConnectionRooms[i]);
                    matchingConnectionRooms.RemoveAt(i);
                    i--;
                }
            }

            if(!canExpandSection)
            {
                // The finishing pass also drops candidates that have any unblockable connection of
                // another type, leaving rooms that close the gap without opening new paths.
                tempRemoved.AddRange(matchingConnectionRooms.FindAll(p => p.Value._connections.Find(c => c.connectionType != requiredConnectionType && c.optionalBlocker == null) != null));
                for(int i = 0; i < tempRemoved.Count; i++)
                {
                    matchingConnectionRooms.Remove(tempRemoved[i]);
                }
            }

            if (matchingConnectionRooms.Count > 0)
            {
                RoomDefinition matchingRoom = null;
                if(canExpandSection)
                {
                    // The keys keep their original cumulative values, so a removed entry's range
                    // falls to the next remaining one. With keys 1, 3 and 6 and the second entry
                    // removed, a draw of 2 selects the third room.
                    float matchingRoomSelectionValue = UnityEngine.Random.value * matchingConnectionRooms[matchingConnectionRooms.Count - 1].Key;
                    matchingRoom = matchingConnectionRooms.Find(p => p.Key >= matchingRoomSelectionValue).Value;
                }
                else
                {
                    // The finishing pass picks uniformly among the candidates.
                    matchingRoom = matchingConnectionRooms[UnityEngine.Random.Range(0, matchingConnectionRooms.Count)].Value;
                }

                // Each entry is put back before the first larger key, so the table stays sorted
                // for later draws.
                for(int i = 0; i < tempRemoved.Count; i++)
                {
                    int insertionId = matchingConnectionRooms.FindIndex(p => p.Key > tempRemoved[i].Key);
                    if(insertionId > -1)
                    {
                        matchingConnectionRooms.Insert(insertionId, tempRemoved[i]);
                    }
                    else
                    {
                        matchingConnectionRooms.Add(tempRemoved[i]);
                    }
                }

                // The new room joins through one of its connections of the required type, picked
                // at random.
                List<RoomConnection> matchingRoomConnections = matchingRoom._connections.FindAll(p => p.connectionType == requiredConnectionType);
                if (matchingRoomConnections.Count > 0)
                {
                    RoomConnection matchingConnection = matchingRoomConnections[UnityEngine.Random.Range(0, matchingRoomConnections.Count)];
                    // Places the two connection points on top of each other. For example, an
                    // anchor at (10,0) with its connection at (5,2), joined to a new room whose
                    // connection is at (0,2), puts the new room at (15,0).
                    Vector2 newRoomPosition = randomSR.position + connection.connection.position - matchingConnection.connection.position;

                    SectionDefinition.SectionRoom newSectionRoom = GenerationCoordinator.GetInstance().CreateSectionRoom(matchingRoom, newRoomPosition);
                    // A rejection releases the new room and ends the whole attempt, without trying
                    // the remaining connections.
                    if (PreEvaluateNewRoom(definition, newSectionRoom))
                    {
                        definition.AddNewSectionRoom(newSectionRoom, _metaRoom._roomWidth, _metaRoom._roomHeight, _optionalConnectionsLinkRate, connection);
                    }
                    else
                    {
                        GenerationCoordinator.GetInstance().ReleaseSectionRoom(newSectionRoom);
                        return false;
                    }

                    // A layout reached by another path is rejected; the hash is recorded the first
                    // time it is seen.
                    int hash = definition.GetHashKey();
                    if (_exploredDefinitions.Contains(hash))
                    {
                        return false;
                    }
                    else
                    {
                        _exploredDefinitions.Add(hash);
                    }

                    return true;
                }
            }
            else
            {
                // Restore removed rooms for next iteration
                for (int i = 0; i < tempRemoved.Count; i++)
                {
                    int insertionId = matchingConnectionRooms.FindIndex(p => p.Key > tempRemoved[i].Key);
                    if (insertionId > -1)
                    {
                        matchingConnectionRooms.Insert(insertionId, tempRemoved[i]);
                    }
                    else
                    {
                        matchingConnectionRooms.Add(tempRemoved[i]);
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Evaluates the definition and files it under its broken-constraint count. A hard-constraint
    /// failure drops it, and it is released unless releaseIfUnused is false, as for the root.
    /// </summary>
    private void AddNewSearchItem(SectionDefinition definition, bool releaseIfUnused = true)
    {
        bool invalidSolution = false;
        int brokenConstraints = CheckBrokenConstraints(definition, out invalidSolution);
        if (!invalidSolution)
        {
            if (!_searchStack.ContainsKey(brokenConstraints))
            {
                _searchStack[brokenConstraints] = new List<SectionDefinition>();
            }
            _searchStack[brokenConstraints].Add(definition);
        }
        else if (releaseIfUnused)
        {
            GenerationCoordinator.GetInstance().ReleaseSectionDefinition(definition);
        }
    }

    /// <summary>
    /// Pops a random member of one bucket. useBestOne takes bucket 0; otherwise, with equal odds,
    /// the range is every bucket or the first _nbOptionsPerIter buckets. On an empty stack it
    /// returns null with int.MaxValue.
    /// </summary>
    private SectionDefinition GetNextSearchItem(out int brokenConstraint, bool useBestOne = true)
    {
        brokenConstraint = int.MaxValue;
        int index = 0;
        if (!useBestOne)
        {
            int indexRange = UnityEngine.Random.value > 0.5f ? _searchStack.Count : Mathf.Min(_searchStack.Count, _nbOptionsPerIter);
            index = UnityEngine.Random.Range(0, indexRange);
        }

        if (_searchStack.Count == 0 || _searchStack.Values[index].Count == 0)
        {
            brokenConstraint = int.MaxValue;
            return null;
        }
        else
        {
            int randomIndex = UnityEngine.Random.Range(0, _searchStack.Values[index].Count);
            SectionDefinition result = _searchStack.Values[index][randomIndex];
            brokenConstraint = _searchStack.Keys[index];
            _searchStack.Values[index].RemoveAt(randomIndex);

            // An emptied bucket is removed so that Keys[0] and Values[0] always refer to a
            // non-empty bucket.
            if (_searchStack.Values[index].Count == 0)
            {
                _searchStack.RemoveAt(index);
            }

            return result;
        }
    }

    /// <summary>
    /// Rechecks the layout and lets each constraint set it up. It then instantiates each
    /// non-connector room in list order, sets the optional blockers, runs nested generators and
    /// records their unique rooms in the top generator.
    /// </summary>
    private IEnumerator GenerateSectionFromBestDefinition()
    {
        SectionDefinition sectionDefinition = _bestDefinition;

        // Generated section is invalid for some reason.
        // Probably because we run out of pertinent rooms
        bool invalidSolution = false;
        int brokenContraints = CheckBrokenConstraints(sectionDefinition, out invalidSolution);
        // The second call runs with debug logging, which prints every broken constraint instead of
        // stopping at a hard one.
        if (brokenContraints != 0 || invalidSolution)
        {
			Debug.LogError(gameObject.name + " generated section does not respect every constraints, probably unfit for gameplay: " + brokenContraints);
			CheckBrokenConstraints(sectionDefinition, out invalidSolution, true);
		}
				
		int id = 0;

        // Each active constraint gets SetupDefinition before any room is instantiated.
        foreach (IGenerationConstraint constraint in _activeConstraints)
        {
            constraint.SetupDefinition(sectionDefinition);
        }

        List<SectionDefinition.SectionRoom> roomsToGenerate = new List<SectionDefinition.SectionRoom>(sectionDefinition._rooms);
        while (roomsToGenerate.Count > 0)
        {
            // Rooms are taken in list order, and id counts the rooms that are instantiated.
            SectionDefinition.SectionRoom sectionRoom = roomsToGenerate[0];
            roomsToGenerate.RemoveAt(0);

            // Don't count section connectors (meta rooms connections)
            if (sectionRoom.room == null || sectionRoom.room.isConnection)
            {
                continue;
            }

            List<OptionalReward> availableOpReward = sectionRoom.room.optionalRewards;
            foreach (OptionalReward opReward in availableOpReward)
            {
                // Reward activation is set on the source room before Instantiate copies it.
                opReward.ActivateReward(sectionRoom.activeOptionalReward.Contains(opReward));
            }

            RoomDefinition roomCopy = Instantiate(sectionRoom.room);
            GenerationCoordinator.GetInstance().AddGeneratedRoom(roomCopy);
            // Name format: id, source name, then "|U" for unique and "|R" for required.
            roomCopy.name = id + ": " + sectionRoom.room.name + (roomCopy._isUnique ? "|U" : string.Empty) + (roomCopy._isRequired ? "|R" : string.Empty);
            roomCopy.transform.parent = _generatedSectionHolder.transform;
            // The centre is the position plus half the room size, the reverse of the conversion
            // used for existing rooms.
            roomCopy.transform.localPosition = new Vector3(sectionRoom.room._roomWidth / 2f, sectionRoom.room._roomHeight / 2f) + (Vector3)sectionRoom.position;
            roomCopy.transform.localScale = sectionRoom.room.transform.localScale;

            // A connection's blocker is shown when no neighbour room is found at its connection
            // point, and hidden otherwise.
            foreach (RoomConnection connection in roomCopy._connections)
            {
                SectionDefinition.RoomNeighbor neighbour = sectionRoom.neighbors.Find(p => p.connection.connection == connection.connection);
                if(connection.optionalBlocker != null)
                {
                    if (neighbour == null || neighbour.room == null)
                    {
                        connection.optionalBlocker.SetActive(true);
                    }
                    else
                    {
                        connection.optionalBlocker.SetActive(false);
                    }
                }
            }

            if (_generateChildMetaRooms)
            {
                SectionGenerator generator = roomCopy.GetComponent<SectionGenerator>();
                if (generator != null)
                {
                    // The copy is activated so its generator can run coroutines.
                    roomCopy.gameObject.SetActive(true);
                    // Copy parent number of rewarded rooms so that it doesn't influence the parent generation
                    int nbRewards = 0;
                    // Counts the active rewards on the source room.
                    foreach(BaseReward baseReward in sectionRoom.room.rewards)
                    {
                        if(baseReward.IsRewardActive())
                        {
                            nbRewards++;
                        }
                    }
                    RewardConstraint newRewardConstraint = roomCopy.gameObject.GetComponent<RewardConstraint>();
                    // A new RewardConstraint with min and max equal to that count is added when
                    // the copy has none, or when this generator has a RewardConstraint of its own.
                    if (newRewardConstraint == null || GetComponent<RewardConstraint>() != null)
                    {
                        newRewardConstraint = roomCopy.gameObject.AddComponent<RewardConstraint>();
                        newRewardConstraint._minRewards = nbRewards;
                        newRewardConstraint._maxRewards = nbRewards;
                    }

                    // Copy the generation flags we can't flag a room twice in different region !
                    foreach(GenerationFlagAndOdd generationFlag in _generationFlags)
                    {
                        // A missing flag is added as the same object, and an existing one has its
                        // odds multiplied; for example, 0.5 and 0.4 give 0.2.
                        GenerationFlagAndOdd existingFlag = generator._generationFlags.Find(p => p.flag == generationFlag.flag);
                        if(existingFlag == null)
                        {
                            generator._generationFlags.Add(generationFlag);
                        }
                        else
                        {
                            existingFlag.odd *= generationFlag.odd;
                        }
                    }

                    if (Application.isPlaying)
                    {
                        // Passes the top generator so the nested generator reads the shared
                        // unique-room set, and yields the returned Coroutine until the nested
                        // section is done.
                        yield return generator.GenerateSection(_metaGenerator, _displayMetaRoom);
                    }
                    else
                    {
                        generator.GenerateSection(_metaGenerator, _displayMetaRoom);
                    }

                    // Spawn subsections exclusive rooms
                    if(generator._bestDefinition == null)
                    {
                        // continue also skips the ++id below, so the next room reuses this id.
                        continue;
                    }
                    // For each unique room in the nested layout, every room of its exclusive group
                    // is marked used if it has one, otherwise only that room, so none of them
                    // appears again in the tree.
                    foreach(SectionDefinition.SectionRoom createdRoom in generator._bestDefinition._rooms.FindAll(p => p.room._isUnique))
                    {
                        ExclusiveUniques uniquesExclusives = createdRoom.room.transform.parent.GetComponent<ExclusiveUniques>();
                        if(uniquesExclusives != null)
                        {
                            foreach(RoomDefinition discardedUniqueRoom in uniquesExclusives.GetComponentsInChildren<RoomDefinition>(true))
                            {
                                _metaGenerator._usedUniqueRooms.Add(discardedUniqueRoom);
                            }
                        }
                        else
                        {
                            _metaGenerator._usedUniqueRooms.Add(createdRoom.room);
                        }
                    }
                }
            }
            ++id;
        }
    }

    /// <summary>
    /// Sorts nearest first by squared distance to the player, measured from the holder's world
    /// position; outside play mode or without a player the list is left unchanged.
    /// </summary>
    private void OrderSectionRoomsByDistanceFromPlayer(List<SectionDefinition.SectionRoom> rooms)
    {
        if (Application.isPlaying && GameUtil.PlayerObject != null)
        {
            Vector2 playerPosition = GameUtil.PlayerObject.GetComponent<Rigidbody2D>().position;
            playerPosition -= (Vector2)_generatedSectionHolder.transform.position;
            rooms.Sort((a, b) =>
            {
                Vector2 aPos = a.position - playerPosition;
                float aDist = aPos.sqrMagnitude;
                return aDist.CompareTo((b.position - playerPosition).sqrMagnitude);
            });
        }
    }

    /// <summary>
    /// Stops at the first constraint that rejects the candidate room.
    /// </summary>
    private bool PreEvaluateNewRoom(SectionDefinition definition, SectionDefinition.SectionRoom pontentialRoom)
    {
        for(int i = 0; i < _activeConstraints.Count; i++)
        {
            IGenerationConstraint baseConstraint = _activeConstraints[i];
            if(!baseConstraint.PreEvaluate(definition, pontentialRoom))
            {
                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// Sums the EvaluateConstraint results. A positive result from a hard constraint marks the
	/// layout invalid and stops before that result is added; with failDebugLog, failures are only
	/// logged and the full sum is returned. For example, a soft result of 2 followed by a hard
	/// result of 1 returns 2 with invalidSolution true.
	/// </summary>
	private int CheckBrokenConstraints(SectionDefinition definition, out bool invalidSolution, bool failDebugLog = false)
    {
        int brokenConstraints = 0;
        invalidSolution = false;
        for(int i = 0; i < _activeConstraints.Count; i++)
        {
            IGenerationConstraint baseConstraint = _activeConstraints[i];
			int result = baseConstraint.EvaluateConstraint(definition);
			if (result > 0)
			{
				if (failDebugLog)
				{
					Debug.Log(baseConstraint.ToString());
				}
				else if (baseConstraint.IsHardConstraint())
				{
					invalidSolution = true;
					break;
				}
			}
			brokenConstraints += result;
        }
        return brokenConstraints;
    }

    /// <summary>
    /// Exports the state of every game room with a bundle path under the holder, including rooms of
    /// nested sections, since the search goes through all descendants. Returns the field's own
    /// list.
    /// </summary>
    public List<RoomStateSave> CalculateGenerationSave()
    {
        _savedGeneration.Clear();
        RoomDefinition[] generatedSection = _generatedSectionHolder.GetComponentsInChildren<RoomDefinition>(true);
        for(int i = 0; i < generatedSection.Length; i++)
        {
            RoomDefinition room = generatedSection[i];
            if(!room.isGameRoom || string.IsNullOrEmpty(room._roomBundle))
            {
                continue;
            }
            _savedGeneration.Add(room.ExportRoomSaveState());
        }
        return _savedGeneration;
    }

    /// <summary>
    /// Replaces the save when one is given, resets the holder and registers with the coordinator
    /// and bundle cache; RecreateSavedGeneration undoes the registration when it ends.
    /// </summary>
    public void ApplyGenerationSave(List<RoomStateSave> generationSave = null)
    {
        if(generationSave != null)
        {
            _savedGeneration = generationSave;
        }
        
        _metaGenerator = this;
        _displayMetaRooms = false;

        _metaRoom = GetComponent<RoomDefinition>();
        _metaRoom.RemoveAdjustedScaling();

        if (_generatedSectionHolder != null)
        {
            if (Application.isPlaying)
            {
                Destroy(_generatedSectionHolder);
            }
            else
            {
                DestroyImmediate(_generatedSectionHolder);
            }
        }
        _generatedSectionHolder = new GameObject("GeneratedSection");
        _generatedSectionHolder.transform.parent = transform;
        _generatedSectionHolder.transform.localPosition = new Vector3(-_metaRoom._roomWidth / 2f, -_metaRoom._roomHeight / 2f, 0f);
        _generatedSectionHolder.transform.localScale = Vector3.one;

        _isGenerating = true;
        RoomBundleCache.GetInstance().UseBundleCache();
        GenerationCoordinator.GetInstance().AddGeneratingSection(this);

        if (Application.isPlaying)
        {
            StartCoroutine(RecreateSavedGeneration());
        }
        else
        {
            GameUtil.RunThroughEnumerator(RecreateSavedGeneration());
        }
    }

    /// <summary>
    /// Copies the existing rooms into the holder and loads each bundle named in the save with
    /// weight 1. It then rebuilds the room table and instantiates each saved room found by its
    /// bundle and name before importing its state.
    /// </summary>
    IEnumerator RecreateSavedGeneration()
    {
        yield return new WaitForGenerationTurn(this);

        FreeCaches();

        _existingRoomDefinitions = GetComponentsInChildren<RoomDefinition>(true);
        // That should remove rooms created by other section generators
        _existingRoomDefinitions = _existingRoomDefinitions.Where(p => p != null && ((p.transform.parent == transform) || (p.transform.parent != null && p.transform.parent.parent == transform && p.transform.parent.GetComponent<RoomCopy>() != null))).ToArray();

        for (int i = 0; i < _existingRoomDefinitions.Length; i++)
        {
            // Existing rooms are duplicated into the holder with the same world position and
            // scale.
            RoomDefinition newSavedRoom = Instantiate(_existingRoomDefinitions[i], _generatedSectionHolder.transform);
            newSavedRoom.transform.position = _existingRoomDefinitions[i].transform.position;
            newSavedRoom.transform.localScale = _existingRoomDefinitions[i].transform.localScale;
            GenerationCoordinator.GetInstance().AddGeneratedRoom(newSavedRoom);
        }

        List<BundleConfig> requiredBundles = new List<BundleConfig>();
        for(int i = 0; i < _savedGeneration.Count; i++)
        {
            RoomStateSave savedRoom = _savedGeneration[i];
            // One BundleConfig is made per distinct bundle name.
            if(requiredBundles.Find(p => p.bundleName == savedRoom.roomBundle) == null)
            {
                BundleConfig newBundle = new BundleConfig();
                newBundle.bundleName = savedRoom.roomBundle;
                newBundle.bundleProbabilityModifier = 1f;
                requiredBundles.Add(newBundle);
            }
        }

        if (Application.isPlaying)
        {
            yield return StartCoroutine(LoadRoomBundles(requiredBundles));
        }
        else
        {
            GameUtil.RunThroughEnumerator(LoadRoomBundles(requiredBundles));
        }

        yield return null;
        // Only the room table is needed here; the constraints it appends are cleared by the
        // FreeCaches below.
        LoadAvailableSectionRooms(requiredBundles);
        yield return null;

        for (int i = 0; i < _savedGeneration.Count; i++)
        {
            RoomStateSave savedRoom = _savedGeneration[i];
            // When no room matches, Find returns a default pair whose Value is null.
            RoomDefinition matchingRoom = _rooms.Find(p => p.Value.HasSameRoomPath(savedRoom.roomBundle, savedRoom.roomName)).Value;
            if (matchingRoom == null)
            {
                Debug.Log("Error can't find: " + savedRoom.roomName + " in " + savedRoom.roomBundle);
                continue;
            }

            RoomDefinition roomCopy = Instantiate(matchingRoom);
            GenerationCoordinator.GetInstance().AddGeneratedRoom(roomCopy);

            roomCopy.name = i + ": " + matchingRoom.name + (roomCopy._isUnique ? "|U" : string.Empty) + (roomCopy._isRequired ? "|R" : string.Empty); 
            roomCopy.transform.parent = _generatedSectionHolder.transform;

            // No position is set here; the copy receives the saved state through
            // ImportRoomSaveState.
            roomCopy.ImportRoomSaveState(savedRoom);
        }

        // Releases the tables, then undoes the registration taken in ApplyGenerationSave.
        FreeCaches();
        GenerationCoordinator.GetInstance().RemoveGeneratingSection(this);
        RoomBundleCache.GetInstance().FreeBundleCache();
        _isGenerating = false;
    }

    /// <summary>
    /// One-shot guard so that recoloring runs at most once per instance, even if LevelReady fires
    /// again.
    /// </summary>
    private bool _hasRecolored;
    public void ApplySectionRecoloring()
    {
        if(!_hasRecolored)
        {
            SectionRecoloring recolorer = GetComponent<SectionRecoloring>();
            if (recolorer != null)
            {
                // Recolors the whole generated hierarchy under the holder.
                recolorer.UpdateColor(_generatedSectionHolder.transform);
            }
            _hasRecolored = true;
        }
    }
}
