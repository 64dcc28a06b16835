/*
 * Once every listed monster spawner has reached its kill limit, activates one object list,
 * deactivates another and then disables itself. Start subscribes to MaxNbKillReached on every
 * BaseMonsterSpawner component that shares a GameObject with a listed spawner, and OnDestroy
 * removes those handlers. Each event checks the listed spawners only. When all are done, it sets a
 * flag that the next Update acts on; Update does nothing else.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleObjectsOnMonstersKilled : MonoBehaviour
{
    public GameObject[] _enableWhenMonstersAreKilled;
    public GameObject[] _disableWhenMonstersAreKilled;
    /// <summary>
    /// An empty list means no subscriptions, so the objects are never toggled.
    /// </summary>
    public List<BaseMonsterSpawner> _monsterSpawnersRequired;
    private bool _updateNextFrame;

    private void Start()
    {
        if (_monsterSpawnersRequired.Count != 0)
        {
            foreach (BaseMonsterSpawner monsterSpawnersRequired in _monsterSpawnersRequired)
            {
                // Every spawner component on that GameObject is hooked, not only the listed one.
                // If two listed spawners share a GameObject, its components get the handler twice,
                // which only sets the flag again.
                BaseMonsterSpawner[] components = monsterSpawnersRequired.GetComponents<BaseMonsterSpawner>();
                foreach (BaseMonsterSpawner baseMonsterSpawner in components)
                {
                    baseMonsterSpawner.MaxNbKillReached += MonsterSpawnerKillCountReached;
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (_monsterSpawnersRequired.Count != 0)
        {
            foreach (BaseMonsterSpawner monsterSpawnersRequired in _monsterSpawnersRequired)
            {
                BaseMonsterSpawner[] components = monsterSpawnersRequired.GetComponents<BaseMonsterSpawner>();
                foreach (BaseMonsterSpawner baseMonsterSpawner in components)
                {
                    // Handlers stay attached until destroy, even after this component has disabled
                    // itself. Later events only set the flag, which the disabled Update never
                    // reads.
                    baseMonsterSpawner.MaxNbKillReached -= MonsterSpawnerKillCountReached;
                }
            }
        }
    }

    private void Update()
    {
        if (_updateNextFrame)
        {
            GameObject[] enableWhenMonstersAreKilled = _enableWhenMonstersAreKilled;
            foreach (GameObject gameObject in enableWhenMonstersAreKilled)
            {
                if (gameObject != null)
                {
                    gameObject.SetActive(true);
                }
            }

            GameObject[] disableWhenMonstersAreKilled = _disableWhenMonstersAreKilled;
            foreach (GameObject gameObject2 in disableWhenMonstersAreKilled)
            {
                if (gameObject2 != null)
                {
                    gameObject2.SetActive(false);
                }
            }

            // Runs only once, because a disabled component gets no more Update calls.
            base.enabled = false;
        }
    }

    private void MonsterSpawnerKillCountReached()
    {
        if (AreAllMonsterSpawnersFinished())
        {
            // The toggling is left to this component's next Update instead of running inside the
            // spawner's event call.
            _updateNextFrame = true;
        }
    }

    private bool AreAllMonsterSpawnersFinished()
    {
        foreach (BaseMonsterSpawner monsterSpawnersRequired in _monsterSpawnersRequired)
        {
            // Reads only the listed spawners' flags, so other spawners on the same objects do not
            // affect the result.
            if (!monsterSpawnersRequired.maxKilledMonsterReached)
            {
                return false;
            }
        }

        return true;
    }
}
