/*
 * Activates every object in _objectsToEnable when any listed spawner raises SpawnedObject. It
 * subscribes in OnEnable and unsubscribes in OnDisable, so a disabled component stops reacting.
 */
using UnityEngine;

public class EnableOnSpawnerSpawn : MonoBehaviour
{
    public ObjectSpawner[] _spawners;
    public GameObject[] _objectsToEnable;

    void OnEnable()
    {
        foreach (ObjectSpawner s in _spawners)
        {
            s.SpawnedObject += ObjectSpawned;
        }
    }

    void OnDisable()
    {
        foreach (ObjectSpawner s in _spawners)
        {
            s.SpawnedObject -= ObjectSpawned;
        }
    }

    void ObjectSpawned()
    {
        foreach (GameObject go in _objectsToEnable)
        {
            go.SetActive(true);
        }
    }
}
