using System;
using UnityEngine;

/// <summary>
/// An ObjectSpawner for monsters: every _spawnTime seconds it spawns _nbElementPerSpawn monsters at
/// points the derived class finds (FindValidSpawnPoint), keeping at most _maxNumObject alive, and
/// counts the ones killed.
///
/// - Pooling: with _poolObjects and an EventManager, the spawner takes and returns its monsters
///   through the manager's shared pool for _objectToSpawn (under the manager's pool holder), set up
///   on each enable.
/// - Every monster spawned gets a MonsterAutoDespawn (added when missing) told _farDespawn and
///   GetMonsterPreventDespawnTime(), and its NotifyOnDone reports manually: a death reports it
///   (wasDestroyed true: a kill), a despawn reports it reusable, not killed.
/// - Kills: killCount counts the kills reported while the spawner is enabled; it starts again from
///   0 on each enable and drops to 0 on disable. With _maxNumberOfKills above 0 the spawner never
///   has more monsters alive than kills left, and once killCount reaches it,
///   maxKilledMonsterReached becomes true (until the next enable), spawning stops and
///   MaxNbKillReached is raised once.
/// - A spawn point is tried through FindValidSpawnPoint; when none is found while spawning is
///   possible (canSpawnObject), _instantRetry tries again on the next frame instead of after
///   _spawnTime.
/// - A point is valid (IsSpawnPointValid) when it lies within GetMaxSpawnDistance() of the
///   player, outside the environment's colliders and, unless _canSpawnOnScreen, outside the view.
/// </summary>
public abstract class BaseMonsterSpawner : ObjectSpawner
{
    public float _spawnTime = 1.0f;
    public bool _farDespawn;
    public bool _canSpawnOnScreen;
    public bool _instantRetry;
    /// <summary>
    /// Kills after which the spawner is done; 0 never ends.
    /// </summary>
    public int _maxNumberOfKills;

    public ActionDelegate<Action> MaxNbKillReached = new ActionDelegate<Action>();

    private float _spawnTimer;
    private int _killCount;
    private bool _maxKilledMonsterReached;
    private bool _retrySpawn;

    public int killCount
    {
        get
        {
            return _killCount;
        }
    }

    public bool maxKilledMonsterReached
    {
        get
        {
            return _maxKilledMonsterReached;
        }
    }

    protected override void OnEnable()
    {
        _spawnTimer = 0.0f;
        _killCount = 0;
        _maxKilledMonsterReached = false;
        _retrySpawn = false;
        if (_poolObjects && GameUtil.EventManager != null && _objectToSpawn != null)
        {
            SetObjectPool(GameUtil.EventManager.GetMonsterPool(_objectToSpawn), GameUtil.EventManager.GetMonsterPoolHolder());
        }
        base.OnEnable();
    }

    protected virtual void OnDisable()
    {
        _killCount = 0;
    }

    protected virtual void Update()
    {
        if (_maxKilledMonsterReached)
        {
            return;
        }
        _spawnTimer += Time.deltaTime;
        if (_spawnTimer >= _spawnTime || _retrySpawn)
        {
            _spawnTimer = Mathf.Max(0.0f, _spawnTimer - _spawnTime);
            _retrySpawn = false;
            SpawnObject();
        }
    }

    protected override GameObject CreateObject()
    {
        if (_maxKilledMonsterReached)
        {
            return null;
        }
        // Monsters alive count against the kills left, so no more are spawned than are needed.
        if (_maxNumberOfKills > 0 && _killCount + numSpawnedObjects >= _maxNumberOfKills)
        {
            return null;
        }

        Vector2 spawnPoint;
        bool canSpawnObject;
        if (!FindValidSpawnPoint(out spawnPoint, out canSpawnObject))
        {
            if (canSpawnObject && _instantRetry)
            {
                _retrySpawn = true;
            }
            return null;
        }

        GameObject monster = InstantiateObject(spawnPoint);
        MonsterAutoDespawn autoDespawn = monster.GetComponent<MonsterAutoDespawn>();
        if (autoDespawn == null)
        {
            autoDespawn = monster.AddComponent<MonsterAutoDespawn>();
        }
        autoDespawn.SetFarDespawn(_farDespawn);
        autoDespawn.timeBeforeCanDespawn = GetMonsterPreventDespawnTime();
        return monster;
    }

    /// <summary>
    /// Monsters report their end themselves (DestroyBehaviour on death, MonsterAutoDespawn on
    /// despawn), so the automatic report on disable is turned off: each end is reported once.
    /// </summary>
    protected override NotifyOnDone SetupNotifyDoneEvent(NotifyOnDone notifyOnDone, GameObject go)
    {
        notifyOnDone = base.SetupNotifyDoneEvent(notifyOnDone, go);
        notifyOnDone._manualReuseNotify = true;
        return notifyOnDone;
    }

    protected override void ObjectDone(GameObject doneObject, bool isReusable, bool wasDestroyed)
    {
        base.ObjectDone(doneObject, isReusable, wasDestroyed);

        if (wasDestroyed && isActiveAndEnabled && !_maxKilledMonsterReached)
        {
            _killCount++;
            if (_maxNumberOfKills > 0 && _killCount >= _maxNumberOfKills)
            {
                _maxKilledMonsterReached = true;
                ActionDelegateOverride.Invoke(MaxNbKillReached);
            }
        }
    }

    /// <summary>
    /// Finds where to spawn the next monster. canSpawnObject is false when no spawn can be made at
    /// all for now (no retry).
    /// </summary>
    protected abstract bool FindValidSpawnPoint(out Vector2 spawnPoint, out bool canSpawnObject);

    /// <summary>
    /// Lets a spawner move a candidate point before it is judged; false rejects it. The base keeps
    /// the point.
    /// </summary>
    protected virtual bool ModifySpawnPoint(ref Vector2 spawnPoint)
    {
        return true;
    }

    protected virtual bool IsSpawnPointValid(Vector2 spawnPoint)
    {
        GameObject player = GameUtil.PlayerObject;
        if (player != null && Vector2.Distance(player.transform.position, spawnPoint) > GetMaxSpawnDistance())
        {
            return false;
        }

        if (Physics2D.OverlapPoint(spawnPoint, 1 << (int)LayerType.ENVIRONMENT) != null)
        {
            return false;
        }

        if (!_canSpawnOnScreen)
        {
            Vector3 viewportPoint = GameUtil.ExplorationCamera.ScreenCamera.WorldToViewportPoint(spawnPoint);
            if (viewportPoint.x >= 0.0f && viewportPoint.x <= 1.0f && viewportPoint.y >= 0.0f && viewportPoint.y <= 1.0f)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Seconds a new monster is kept from despawning.
    /// </summary>
    protected virtual float GetMonsterPreventDespawnTime()
    {
        return 0.0f;
    }

    /// <summary>
    /// Farthest a monster may spawn from the player: the distance at which MonsterAutoDespawn would
    /// take it away again (doubled for far-despawn monsters).
    /// </summary>
    protected virtual float GetMaxSpawnDistance()
    {
        return _farDespawn ? 70 : MonsterAutoDespawn.DISTANCE_TO_DESPAWN;
    }
}
