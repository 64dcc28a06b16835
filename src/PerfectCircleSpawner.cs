/*
 * Places each spawn on a circle of radius _spawnDistance around this object. It starts straight up
 * and steps by an equal positive angle around z per spawn, and the counter restarts on enable.
 */
using UnityEngine;

public class PerfectCircleSpawner : ObjectSpawner
{
	public float _rotationModifier = 1.0f;
    public float _spawnDistance;
    private int _positionOnCircle;

    protected override void OnEnable()
    {
        _positionOnCircle = 0;
        base.OnEnable();
    }
    
    protected override GameObject CreateObject()
    {
        Vector2 spawnPosition = Vector2.up * _spawnDistance;
        // The number of slots is _nbElementPerSpawn times _batchSpawnOnEnable: 4 and 2 give 45
        // degree steps, which _rotationModifier then scales.
        Quaternion rotation = Quaternion.AngleAxis(_rotationModifier * 360f * _positionOnCircle / (_nbElementPerSpawn * _batchSpawnOnEnable), Vector3.forward);
        spawnPosition = rotation * spawnPosition;
        _positionOnCircle++;

        Vector3 position = transform.position + (Vector3)spawnPosition;
        
        // Spawn the spell
        return InstantiateObject(position);
    }
}
