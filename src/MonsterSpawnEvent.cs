/*
 * Horde event that, on start, finds an EventManager (its own or one in a parent) and gives each
 * definition a pooled HordeMonsterSpawner. Spawners are configured from the manager's matching
 * MonsterSpawnDefine and scaled by difficulty. Non-elite spawners start at once, while elite ones
 * start after a fraction of the duration. UpdateEvent raises each spawner's cap and front-spawning
 * ratio over time and sums kills. The event finishes when the kill goal is met or the time runs
 * out, and FinishEvent disables the spawners while keeping them for the next run.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterSpawnEvent : BaseEvent
{
    [System.Serializable]
    public class MonsterSpawnDefinition
    {
        public MonsterType type;
        /// <summary>
        /// When set, the spawner also gets a kill limit equal to floor(maxSpawnNumber).
        /// </summary>
        public bool numberIsMaxNumberOfKills;
        [HideInInspector]
        public HordeMonsterSpawner spawner;
        [HideInInspector]
        public float maxSpawnNumber;

        [HideInInspector]
        public bool isElite;

        public float baseNumber = 5;
        public float diffNumber = 0.2f;
        public float spawnRate = 0.05f;
        public int nbElementsPerSpawn = 1;
    }

    public float _baseDuration = 15;
    public float _diffDuration = 0.5f;
    public float _killedLessThanHalfDifficultyModifier = 1.5f;
    [Range(0.0f, 1.0f)]
    public float _durationIntensityPeak = 0.8f;
    public float _baseMaxKill = 100;
    public float _diffMaxKill = 2;
    public bool _countOnlyEliteKills;
    public float _frontSpawningRatio;

    [Range(0.0f, 1.0f)]
    public float _eliteDurationSpawn = 0.5f;
    public List<MonsterSpawnDefinition> _spawnDefinitions = new List<MonsterSpawnDefinition>();
    public bool _isCorruptedEvent;
    public GameObject[] _enableWhenEventDone;

    private float _spawnActiveTime;
    private float _spawnActiveTimer;
    private float _eventMaxKillCount;
    /// <summary>
    /// Starts true and is cleared once kills reach half the goal. It makes GetDifficultyChange
    /// scale up a positive difficulty change.
    /// </summary>
    private bool _hasKilledLessThanHalf;
    protected override void StartEvent(float difficulty)
    {
        _hasKilledLessThanHalf = true;

        EventManager manager = _manager;
        if (manager == null)
        {
            EventManager[] managerInParents = GetComponentsInParent<EventManager>(true);
            if (managerInParents.Length > 0)
            {
                manager = managerInParents[0];
            }
        }
        if (manager == null)
        {
            FinishEvent();
            return;
        }
        // The save difficulty multiplies event difficulty: 1 normally, 1.8 on HARD and 4 on
        // INSANE. Example: difficulty 5 on HARD with a buff increase of 1 gives 5 * 1.8 + 1 = 10,
        // so baseNumber 5 and diffNumber 0.2 cap the spawner at 7.
        float eschatonFactor = 1;

        if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.HARD)
        {
            eschatonFactor = 1.8f;
        }
        else if (SaveManager.GetInstance().currentSaveGame.difficulty == Difficulty.INSANE)
        {
            eschatonFactor = 4.0f;
        }

        float diffIncrease = GameUtil.BuffManager.eschatonBuffCounter * GameUtil.BuffManager._difficultyIncrease;
        foreach (MonsterSpawnDefinition spawnDefinition in _spawnDefinitions)
        {
            MonsterSpawnDefine spawnDefinition_ = manager._spawnDefine.Find(p => p != null && p.type == spawnDefinition.type);
            // Spawners are built only once and reused on later starts. Their per-run values below
            // are reassigned every time.
            if(spawnDefinition.spawner == null)
            {
                GameObject spawnerGameObject = new GameObject();
                spawnerGameObject.name = "Spawner|" + spawnDefinition.type.ToString();
                if (manager.gameObject.activeInHierarchy)
                {
                    spawnerGameObject.transform.parent = manager.transform;
                }
                // The spawner stays inactive while being configured. It only runs once activated
                // below or in ActivateEliteSpawners.
                spawnerGameObject.SetActive(false);
                spawnDefinition.spawner = spawnerGameObject.AddComponent<HordeMonsterSpawner>();
                spawnDefinition.isElite = spawnDefinition_.isElite;
                spawnDefinition.spawner._poolObjects = true;
                spawnDefinition.spawner._batchSpawnOnEnable = 1;
                spawnDefinition.spawner._instantRetry = spawnDefinition_.isElite;
                spawnDefinition.spawner._farDespawn = spawnDefinition_.farDespawn;
                spawnDefinition.spawner._canSpawnOnScreen = spawnDefinition_.canSpawnOnScreen;
                spawnDefinition.spawner._limitRoomDistance = spawnDefinition_.maxRoomDistance;
            }
            spawnDefinition.spawner._objectToSpawn = spawnDefinition_.GetBestSpawnPrefab();
            // Zero settings fall back to 1 element per spawn and a 0.01 spawn time.
            spawnDefinition.spawner._nbElementPerSpawn = spawnDefinition.nbElementsPerSpawn != 0 ? spawnDefinition.nbElementsPerSpawn : 1;
            spawnDefinition.spawner._spawnTime = spawnDefinition.spawnRate != 0 ? spawnDefinition.spawnRate : 0.01f;
            // The cap starts at 1 and is raised in UpdateEvent.
            spawnDefinition.spawner._maxNumObject = 1;
            spawnDefinition.spawner._frontSpawningRatio = _frontSpawningRatio;
            spawnDefinition.maxSpawnNumber = (spawnDefinition.baseNumber + spawnDefinition.diffNumber * (difficulty * eschatonFactor + diffIncrease));
            spawnDefinition.spawner._addCorruption = _isCorruptedEvent;
            if(spawnDefinition.numberIsMaxNumberOfKills)
            {
                spawnDefinition.spawner._maxNumberOfKills = Mathf.FloorToInt(spawnDefinition.maxSpawnNumber);
            }

            if (!spawnDefinition.isElite)
            {
                spawnDefinition.spawner.gameObject.SetActive(true);
            }
        }
        _spawnActiveTimer = 0.0f;
        // Duration uses the raw difficulty without the save or buff factors. Example: 15 + 0.5 * 4
        // = 17 seconds, with elite spawners starting at 8.5 seconds.
        _spawnActiveTime = _baseDuration + _diffDuration * difficulty;
        _eventMaxKillCount = _baseMaxKill + _diffMaxKill * (difficulty * eschatonFactor + diffIncrease);
        NotifyEventStarted();

        // Invoke calls by method name, so renaming ActivateEliteSpawners means updating this
        // string and CancelInvoke.
        Invoke("ActivateEliteSpawners", _spawnActiveTime * _eliteDurationSpawn);
    }

    private void ActivateEliteSpawners()
    {
        foreach (MonsterSpawnDefinition spawnDefinition in _spawnDefinitions)
        {
            if(spawnDefinition.isElite)
            {
                spawnDefinition.spawner.gameObject.SetActive(true);
            }
        }
    }

    public override void UpdateEvent(float elapsedTime)
    {
        base.UpdateEvent(elapsedTime);

        if (_eventIsActive)
        {
            if (_spawnActiveTimer < _spawnActiveTime)
            {
                int totalKill = 0;
                foreach(MonsterSpawnDefinition spawnDefinition in _spawnDefinitions)
                {
                    // Dividing by the peak fraction makes the cap reach maxSpawnNumber at that
                    // point, and Lerp clamps it afterwards. Example: max 10, 6 of 15 seconds, peak
                    // 0.8 gives t = 0.5, Lerp 5.5, cap 5.
                    spawnDefinition.spawner._maxNumObject = Mathf.Max(1, Mathf.FloorToInt(Mathf.Lerp(1, spawnDefinition.maxSpawnNumber, _spawnActiveTimer / _spawnActiveTime / _durationIntensityPeak)));
                    // Overrides the configured _frontSpawningRatio, rising from 0 to 0.8 over the
                    // duration.
                    spawnDefinition.spawner._frontSpawningRatio = Mathf.Lerp(0, 0.8f, _spawnActiveTimer / _spawnActiveTime);
                    if (!_countOnlyEliteKills || spawnDefinition.isElite)
                    {
                        totalKill += spawnDefinition.spawner.killCount;
                    }
                }
                _spawnActiveTimer += elapsedTime;
                // With a goal of 120, reaching RoundToInt(60) = 60 kills clears the flag.
                if (totalKill >= Mathf.RoundToInt(_eventMaxKillCount * 0.5f))
                {
                    _hasKilledLessThanHalf = false;
                }

                // Reaching the goal and running out of time both finish the event and grant the
                // same achievement for EVENT_BIG.
                if (totalKill >= Mathf.RoundToInt(_eventMaxKillCount))
                {
                    FinishEvent();
                    if(_type == EventSystemType.EVENT_BIG)
                    {
                        PlatformManager.Instance.AddAchievement("horde_survived");
                    }
                }
            }
            else
            {
                FinishEvent();
                if (_type == EventSystemType.EVENT_BIG)
                {
                    PlatformManager.Instance.AddAchievement("horde_survived");
                }
            }
        }
    }
    /// <summary>
    /// Spawner objects sit under the manager or the scene root, not under this event, so they must
    /// be destroyed explicitly.
    /// </summary>
    private void OnDestroy()
    {
        foreach (MonsterSpawnDefinition spawnDefinition in _spawnDefinitions)
        {
            if (spawnDefinition.spawner != null)
            {
                Destroy(spawnDefinition.spawner.gameObject);
            }
        }
    }
    public override void FinishEvent()
    {
        // Spawners are only disabled here, so the next StartEvent reuses them.
        foreach (MonsterSpawnDefinition spawnDefinition in _spawnDefinitions)
        {
            spawnDefinition.maxSpawnNumber = 0;
            if (spawnDefinition.spawner != null)
            {
                spawnDefinition.spawner.gameObject.SetActive(false);
            }
        }
        for(int i = 0; i < _enableWhenEventDone.Length; i++)
        {
            _enableWhenEventDone[i].SetActive(true);
        }
        // Cancelling the pending activation stops elite spawners from appearing after the event
        // has ended.
        CancelInvoke("ActivateEliteSpawners");
        base.FinishEvent();
    }

    public override float GetDifficultyChange()
    {
        // A positive change is scaled only if fewer than half the kills were made. Example: 2 *
        // 1.5 = 3, while a negative change passes through unchanged.
        return (_hasKilledLessThanHalf && _deltaDifficulty > 0) ? _deltaDifficulty * _killedLessThanHalfDifficultyModifier : _deltaDifficulty;
    }

    /// <summary>
    /// Counting only elite kills marks the event as elite, which lets EventSystem start its elite
    /// music.
    /// </summary>
    public override bool IsEliteEvent()
    {
        return _countOnlyEliteKills;
    }
}
