/*
 * A no-op hook; the subclasses here override it to adjust a spawned object.
 */
using UnityEngine;

public class SpawnerModifier : MonoBehaviour
{
    public virtual void ModifySpawnedObject(GameObject spawnedObject)
    {
    }
}
