/*
 * Keeps the single manager that persists across scenes: the first one to start registers in
 * GameUtil and any later one deactivates itself. Each frame it ticks one EventSystem per event
 * type. Each system's timer is scaled by per-type modifiers and by an EASY-mode factor, and it
 * only runs while the player is in a combat room and not holding the map button. When a system's
 * randomly drawn interval expires, it picks a usable event by weighted chance and starts it. On
 * completion the event changes the shared difficulty and may freeze timers near the player. The
 * manager also owns pools of pre-spawned monsters keyed by prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
    private Transform _monsterPoolHolder;
    public bool _displayDebugInfo;
    public float _difficulty;
    public List<MonsterSpawnDefine> _spawnDefine = new List<MonsterSpawnDefine>();
    public List<EventSystem> _eventSystems = new List<EventSystem>();
    /// <summary>
    /// Static, so the values are shared by every manager instance. A type with no entry ticks at
    /// normal speed. A value of 0.5 makes that type's interval timer advance at half speed. Active
    /// events still update with the unscaled frame time.
    /// </summary>
    private static Dictionary<EventSystemType, float> _modifiers = new Dictionary<EventSystemType, float>(new EventSystemTypeComparer());
    /// <summary>
    /// Each prefab maps to its list of pooled instances. Start fills it from _spawnDefine, and
    /// GetMonsterPool adds empty lists for new prefabs on demand.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> _monsterPools = new Dictionary<GameObject, List<GameObject>>();

    /// <summary>
    /// Together with _freezeRadius this describes a circle around the point where the last freeze
    /// began. Freezable systems do not advance their timers while the radius is above zero.
    /// </summary>
    private Vector2 _freezePosition;
    private float _freezeRadius;
    public static Dictionary<EventSystemType, float> modifiers
    {
        get
        {
            return _modifiers;
        }
    }
    /// <summary>
    /// Inserts the key or overwrites it, so calling it twice with the same key keeps only the last
    /// value.
    /// </summary>
    public static void SetModifier(EventSystemType key, float value)
    {
        if (modifiers.ContainsKey(key))
        {
            modifiers[key] = value;
        }
        else
        {
            modifiers.Add(key, value);
        }
    }
    /// <summary>
    /// The setter clamps to zero or above. ResetManager and the cheat button write the field
    /// directly instead.
    /// </summary>
    public float difficulty
    {
        get
        {
            return _difficulty;
        }
        set
        {
            _difficulty = Mathf.Max(0.0f, value);
        }
    }
    /// <summary>
    /// Never returns null: an unknown prefab gets a new empty list that is stored and returned.
    /// </summary>
    public List<GameObject> GetMonsterPool(GameObject monsterPrefab)
    {
        if(!_monsterPools.ContainsKey(monsterPrefab))
        {
            _monsterPools.Add(monsterPrefab, new List<GameObject>());
        }
        return _monsterPools[monsterPrefab];
    }
    public Transform GetMonsterPoolHolder()
    {
        return _monsterPoolHolder;
    }
    /// <summary>
    /// Destroys every pooled instance and empties the dictionary. The holder object itself is left
    /// in place.
    /// </summary>
    private void DestroyMonsterPool()
    {
        foreach (KeyValuePair<GameObject, List<GameObject>> kvp in _monsterPools)
        {
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                Object.Destroy(kvp.Value[i]);
            }
        }
        _monsterPools.Clear();
    }
    /// <summary>
    /// The duplicate check comes first, so a second manager never initializes its systems or
    /// registers itself. The object is detached from its parent because DontDestroyOnLoad only
    /// applies to root objects.
    /// </summary>
    public void Start()
    {
        if (GameUtil.EventManager != null)
        {
            gameObject.SetActive(false);
            return;
        }
        foreach (EventSystem system in _eventSystems)
        {
            system.Initialize(this);
        }
        gameObject.transform.parent = null;
        Object.DontDestroyOnLoad(gameObject);
        GameUtil.EventManager = this;

        _monsterPoolHolder = GameUtil.CreateGameObject(transform, "MonsterPool").transform;
        for (int i = 0; i < _spawnDefine.Count; i++)
        {
            MonsterSpawnDefine definition = _spawnDefine[i];
            List<GameObject> pool = new List<GameObject>();
            // Each instance is toggled active once and then stored inactive under the pool holder.
            for (int j = 0; j < definition.preSpawnedMonsters; j++)
            {
                GameObject gO = Instantiate(definition.spawnPrefab, Vector3.zero, Quaternion.identity, _monsterPoolHolder);
                gO.SetActive(true);
                gO.SetActive(false);
                pool.Add(gO);
            }
            // Dictionary.Add throws if two defines share the same spawnPrefab.
            _monsterPools.Add(definition.spawnPrefab, pool);
        }
    }

    public void OnDestroy()
    {
        // A duplicate manager being destroyed does not clear the registration of the active one.
        if (GameUtil.EventManager == this)
        {
            GameUtil.EventManager = null;
        }
        DestroyMonsterPool();
    }

    /// <summary>
    /// Deactivates the objects listed by every ToggleOnTriggerEnter below this object, including
    /// inactive ones. It then resets each system, which finishes any running event, and clears
    /// difficulty and the freeze circle.
    /// </summary>
    public void ResetManager()
    {
        ToggleOnTriggerEnter[] toRemove = GetComponentsInChildren<ToggleOnTriggerEnter>(true);
        foreach (ToggleOnTriggerEnter togleTrigger in toRemove)
        {
            foreach (GameObject obj in togleTrigger._objects)
            {
                obj.SetActive(false);
            }
        }
        foreach (EventSystem system in _eventSystems)
        {
            system.ResetSystem();
        }
        _difficulty = 0.0f;
        _freezePosition = Vector2.zero;
        _freezeRadius = 0;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so indexing up to childCount still visits every
    /// child. The destroyed children include the old pool holder, so a new holder is created
    /// afterwards.
    /// </summary>
    public void PartialDestroy()
    {
        ResetManager();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform ter = transform.GetChild(i);
            if (ter != null && ter.gameObject != null)
            {
                Destroy(ter.gameObject);
            }
        }
        DestroyMonsterPool();
        _monsterPoolHolder = GameUtil.CreateGameObject(transform, "MonsterPool").transform;
    }
    /// <summary>
    /// Events go to the first system whose type matches. An event with no matching system is
    /// dropped without effect.
    /// </summary>
    public void AddEvent(BaseEvent baseEvent)
    {
        EventSystem system = _eventSystems.Find((p) => p._type == baseEvent._type);
        if (system != null)
        {
            system.AddEvent(baseEvent);
        }
    }
    public void RemoveEvent(BaseEvent baseEvent)
    {
        EventSystem system = _eventSystems.Find((p) => p._type == baseEvent._type);
        if (system != null)
        {
            system.RemoveEvent(baseEvent);
        }
    }
    /// <summary>
    /// Only the first system of the given type is reset.
    /// </summary>
    public void StopAllEventOfType(EventSystemType type)
    {
        EventSystem toStop = _eventSystems.Find((p) => p._type == type);
        if (toStop != null)
        {
            toStop.ResetSystem();
        }
    }
    /// <summary>
    /// The new radius is the larger of the requested distance and what is left of the old freeze
    /// from the old centre. Example: old radius 20, player 5 away from the old centre, request 10
    /// gives max(10, 15) = 15 around the current position. At 25 away the leftover is -5, so 10 is
    /// used.
    /// </summary>
    public void FreezeEvents(float freezeDistance)
    {
        _freezeRadius = Mathf.Max(freezeDistance, _freezeRadius - Vector2.Distance(_freezePosition, GameUtil.PlayerObject.transform.position));
        _freezePosition = GameUtil.PlayerObject.transform.position;
    }

    void Update()
    {
        // A freeze ends as soon as the player is farther from its centre than the radius.
        if(_freezeRadius > 0 && Vector2.Distance(_freezePosition, GameUtil.PlayerObject.transform.position) > _freezeRadius)
        {
            _freezeRadius = 0;
        }

        // While the flag is set, every system is reset on every frame, so running events are
        // finished and timers stay at zero.
        if (GameUtil.HasTempFlag(GameFlag.TEMP_STOP_ALL_EVENTS))
        {
            foreach (EventSystem system in _eventSystems)
            {
                system.ResetSystem();
            }
        }
        else
        {
            // Holding the map button counts as being outside a combat room, which pauses the
            // interval timers.
            bool isInCombatRoom = GenerationCoordinator.GetInstance().GetCurrentPlayerRoom() != null && 
                GenerationCoordinator.GetInstance().GetCurrentPlayerRoom()._isCombatRoom && !GameUtil.Input.GetButton("ShowMap");
            for (int i = 0; i < _eventSystems.Count; i++)
            {
                EventSystem eventSystem = _eventSystems[i];
                // The delta is recomputed for each system, so one system's modifier never carries
                // over to the next. Example: a modifier of 2 on EASY gives 2 * 0.75 = 1.5 times
                // the frame time.
                float deltaTime = Time.deltaTime;
                if (modifiers.ContainsKey(eventSystem._type))
                {
                    deltaTime *= modifiers[eventSystem._type];
                }
                if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.EASY)
                {
                    deltaTime *= 0.75f;
                }
                eventSystem.TickEventSystem(deltaTime, isInCombatRoom);
            }
        }

        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("CheatDifficulty"))
        {
            _difficulty++;
        }
    }

    /// <summary>
    /// Labels stack down the right edge of the screen from y = 100. Each system returns the y just
    /// below its own lines.
    /// </summary>
    void OnGUI()
    {
        if (_displayDebugInfo)
        {
            int y = 100;
            GUIStyle diffCss = new GUIStyle();
            diffCss.normal.textColor = Color.grey;
            GUI.Label(new Rect(Screen.width - 410, y, 400, 20), "DIFFICULTY: " + _difficulty, diffCss);
            y += 15;
            if (_freezeRadius > 0)
            {
                GUI.Label(new Rect(Screen.width - 410, y, 400, 20), "FREEZE: " + (_freezeRadius - Vector2.Distance(GameUtil.PlayerObject.transform.position, _freezePosition)), diffCss);
                y += 15;
            }
            foreach (EventSystem eventSystem in _eventSystems)
            {
                y = eventSystem.DebugPrint(y);
                y += 18;
            }
        }
    }
    [System.Serializable]
    public class EventSystem
    {
        private enum EventUsability
        {
            CAN_USE,
            DIFFICULTY,
            COOLDOWN,
            FREEZE
        }
        public EventSystemType _type;
        public float _minTime;
        public float _maxTime;
        public bool _canBeFreezed = true;

        /// <summary>
        /// At 1 the difficulty passed to events is unscaled. Above 1, events fired after longer
        /// drawn intervals get proportionally more difficulty.
        /// </summary>
        public float _maxDifficultyModifier = 1.5f;

        public List<ManagedMusic> _eventMusics = new List<ManagedMusic>();
        /// <summary>
        /// This radius is handed to FreezeEvents when a finished event has _freezeOnFinish set.
        /// </summary>
        public float _freezeDistance;

        public ManagedMusic _eliteMusic;
        /// <summary>
        /// This lead time is passed to BeginEvent only for interactive events when _eventMusics is
        /// not empty.
        /// </summary>
        public float _musicLeadTime = 10;

        /// <summary>
        /// While this system's active event is interactive, every system of each listed type is
        /// reset on every tick.
        /// </summary>
        public List<EventSystemType> _stopAllEventOfType = new List<EventSystemType>();

        private List<BaseEvent> _baseEvents = new List<BaseEvent>();
        /// <summary>
        /// Stores the counter value at which each event was last chosen. -1000 stands for an event
        /// that can be used at once, so cooldowns count interval expiries, not seconds.
        /// </summary>
        private Dictionary<BaseEvent, int> _occuranceMemory = new Dictionary<BaseEvent, int>();
        private BaseEvent _activeEvent;
        private float _usedDifficulty;
        /// <summary>
        /// _eventTimer accumulates modified time toward _eventTime, the currently drawn interval.
        /// _eventCounter counts every expiry, including ones where no event was usable.
        /// </summary>
        private float _eventTimer;
        private float _eventTime;
        private int _eventCounter;
        private EventManager _manager;

        public EventSystem()
        {
        }

        public int DebugPrint(int yOffset)
        {
            // Freezable systems inside an active freeze show all their events in cyan.
            bool canFreeze = _manager._freezeRadius > 0 && _canBeFreezed;
            GUIStyle eventCss = new GUIStyle();
            eventCss.normal.textColor = Color.grey;
            string eventText = _type.ToString();
            eventText += ' ' + _eventTime.ToString("0.00") + ' ' + _eventTimer.ToString("0.00");
            GUI.Label(new Rect(Screen.width - 410, yOffset, 400, 20), eventText, eventCss);
            yOffset += 15;
            foreach (BaseEvent baseEvent in _baseEvents)
            {
                EventUsability usability = CanUseEvent(baseEvent);
                if (baseEvent == _activeEvent)
                {
                    eventCss.normal.textColor = Color.green;
                }
                else
                {
                    eventCss.normal.textColor = canFreeze ? Color.cyan : ((usability == EventUsability.CAN_USE) ? Color.gray : Color.red);
                }
                string text = "(" + baseEvent._probabilityWeight + ")" + baseEvent.name + ' ';
                if (baseEvent == _activeEvent)
                {
                    text += _usedDifficulty;
                }
                else if(usability != EventUsability.CAN_USE)
                {
                    if(usability == EventUsability.COOLDOWN)
                    {
                        // Shows the remaining expiries before the event is usable again. Example:
                        // cooldown 2, chosen at counter 5, now at 6 gives 2 - 1 + 1 = 2.
                        int cooldown = baseEvent._eventCooldown - (_eventCounter - _occuranceMemory[baseEvent]);
                        text += "\tcooldown: " + (cooldown + 1).ToString("0");
                    }
                    if (usability == EventUsability.DIFFICULTY)
                    {
                        eventText = text;
                        text = eventText + "\tdiff: " + baseEvent._minDifficulty + " to " + baseEvent._maxDifficulty;
                    }
                    if (usability == EventUsability.FREEZE)
                    {
                        text += "\tfreezed";
                    }
                }
                GUI.Label(new Rect(Screen.width - 410, yOffset, 400, 20), "   " + text, eventCss);
                yOffset += 15;
            }
            return yOffset;
        }
        public void Initialize(EventManager manager)
        {
            _eventTime = Random.Range(_minTime, _maxTime);
            _manager = manager;
        }
        public void ResetSystem()
        {
            if (_activeEvent != null)
            {
                _activeEvent.FinishEvent();
                _activeEvent = null;
            }
            _eventTimer = 0.0f;
            _eventCounter = 0;
            // The counter restarts at zero, so every startInCooldown event is recorded at 0 and
            // stays blocked until the counter passes its cooldown.
            _eventTime = Random.Range(_minTime, _maxTime);
            _occuranceMemory.Clear();
            foreach (BaseEvent baseEvent in _baseEvents)
            {
                _occuranceMemory.Add(baseEvent, baseEvent._startInCooldown ? _eventCounter : -1000);
            }
        }

        public void TickEventSystem(float modifiedDeltaTime, bool isInCombatRoom)
        {
            // The timer advances only when no event is running, no freeze applies (or this system
            // ignores freezes), the player is in a combat room, and at least one event is
            // registered.
            if (_activeEvent == null && (_manager._freezeRadius <= 0 || !_canBeFreezed) && isInCombatRoom && _baseEvents.Count > 0)
            {
                _eventTimer += modifiedDeltaTime;
            }
            else if (_activeEvent != null)
            {
                if (_activeEvent.IsEventInteractive())
                {
                    for (int i = 0; i < _stopAllEventOfType.Count; i++)
                    {
                        _manager.StopAllEventOfType(_stopAllEventOfType[i]);
                    }
                }
                // Active events receive the raw frame time, not the modifier-scaled delta.
                _activeEvent.UpdateEvent(Time.deltaTime);
            }

            // The timer only grows while idle and is zeroed on expiry, so a selection never
            // happens while an event runs.
            if (_eventTimer > _eventTime)
            {
                List<BaseEvent> usableEvents = _baseEvents.FindAll(p => CanUseEvent(p) == EventUsability.CAN_USE);
                if (usableEvents.Count > 0)
                {
                    float totalProbabilityWeight = 0.0f;
                    foreach (BaseEvent baseEvent in usableEvents)
                    {
                        totalProbabilityWeight += baseEvent._probabilityWeight;
                    }
                    // Weighted pick: a point in [0, total] is walked down by each weight. Example:
                    // weights 1 and 3, Random.value 0.8 gives 3.2, then 2.2 and -0.8, so the
                    // second event is chosen.
                    float randomWeight = Random.value * totalProbabilityWeight;
                    BaseEvent event_ = null;
                    foreach (BaseEvent baseEvent in usableEvents)
                    {
                        randomWeight -= baseEvent._probabilityWeight;
                        if (randomWeight <= 0)
                        {
                            event_ = baseEvent;
                            break;
                        }
                    }

                    _occuranceMemory[event_] = _eventCounter;
                    // Equal min and max times would divide by zero, so 1 is used instead. Example:
                    // min 30, max 60, drawn 45 gives 0.5, Lerp(1, 1.5, 0.5) = 1.25, and difficulty
                    // 4 becomes 5.
                    float fMaxTimeFix = _maxTime > _minTime ? _maxTime - _minTime : 1.0f;
                    _usedDifficulty = _manager.difficulty * Mathf.Lerp(1f, _maxDifficultyModifier, (_eventTime - _minTime) / fMaxTimeFix);

                    if (event_.IsEventInteractive())
                    {
                        foreach (ManagedMusic managedMusic in _eventMusics)
                        {
                            managedMusic.gameObject.SetActive(true);
                        }
                        if (_eliteMusic != null && event_.IsEliteEvent())
                        {
                            _eliteMusic.gameObject.SetActive(true);
                        }
                    }
                    event_.BeginEvent(_usedDifficulty, (event_.IsEventInteractive() && _eventMusics.Count > 0) ? _musicLeadTime : 0);
                    event_.EventCompleted += EventCompleted;
                    _activeEvent = event_;
                }
                // A new interval is drawn and the counter increments on every expiry, whether or
                // not an event started.
                _eventTime = Random.Range(_minTime, _maxTime);
                _eventTimer = 0.0f;
                _eventCounter += 1;
            }
        }
        /// <summary>
        /// Clears the active slot so timing resumes. Difficulty is applied through the clamped
        /// setter, so it never drops below zero. The handler is then unsubscribed, so repeat
        /// selections of the same event do not stack handlers.
        /// </summary>
        private void EventCompleted(BaseEvent baseEvent)
        {
            _activeEvent = null;
            _manager.difficulty = Mathf.Max(0.0f, _manager.difficulty + baseEvent.GetDifficultyChange());
            if (baseEvent._freezeOnFinish)
            {
                _manager.FreezeEvents(_freezeDistance);
            }
            foreach (ManagedMusic managedMusic in _eventMusics)
            {
                GameUtil.MusicManager.StopMusic(managedMusic, managedMusic._musicLayer);
            }
            if (_eliteMusic != null)
            {
                GameUtil.MusicManager.StopMusic(_eliteMusic, _eliteMusic._musicLayer);
            }
            baseEvent.EventCompleted -= EventCompleted;
        }

        public void AddEvent(BaseEvent baseEvent)
        {
            _baseEvents.Add(baseEvent);
            // ContainsKey keeps an entry that already exists, so re-adding an event does not
            // restart its cooldown.
            if (baseEvent._startInCooldown && !_occuranceMemory.ContainsKey(baseEvent))
            {
                _occuranceMemory.Add(baseEvent, _eventCounter);
            }
        }

        public void RemoveEvent(BaseEvent baseEvent)
        {
            _baseEvents.Remove(baseEvent);
            // Dropping the memory means a removed and re-added event starts with no cooldown
            // unless _startInCooldown is set.
            _occuranceMemory.Remove(baseEvent);
        }
        /// <summary>
        /// The difficulty bounds are inclusive and are checked before the cooldown. Events without
        /// memory are filled in lazily as usable. Example: cooldown 2, chosen at counter 5, blocked
        /// at 6 and 7, usable at 8.
        /// </summary>
        private EventUsability CanUseEvent(BaseEvent baseEvent)
        {
            if (_manager.difficulty < baseEvent._minDifficulty || _manager.difficulty > baseEvent._maxDifficulty)
            {
                return EventUsability.DIFFICULTY;
            }
            if (!_occuranceMemory.ContainsKey(baseEvent))
            {
                _occuranceMemory.Add(baseEvent, -1000);
            }
            if (_eventCounter - _occuranceMemory[baseEvent] <= baseEvent._eventCooldown)
            {
                return EventUsability.COOLDOWN;
            }
            return EventUsability.CAN_USE;
        }
    }
}
