/*
 * Picks monster spawn points from random points inside the colliders under _colliderHolder. It
 * makes up to 30 attempts until ModifySpawnPoint and IsSpawnPointValid both accept one.
 * _monsterDespawnDelay also serves as the despawn-prevention time.
 */
using UnityEngine;

public class CollidersMonsterSpawner : BaseMonsterSpawner
{
    public Transform _colliderHolder;
    public bool _usedDisabledColliders;
    public float _monsterDespawnDelay;

    protected override bool FindValidSpawnPoint(out Vector2 spawnPoint, out bool canSpawnObject)
    {
        spawnPoint = Vector2.zero;
        bool foundSpawnPoint = false;
        canSpawnObject = true;

        // Loop to find a good spawn pos
        for (int i = 0; !foundSpawnPoint && i < 30; ++i)
        {
            spawnPoint = CollidersSpawner.FindRandomPointInColliders(_colliderHolder, false);
            bool valid = ModifySpawnPoint(ref spawnPoint);

            // After 30 rejected attempts the method returns false, and spawnPoint holds the last
            // candidate tried.
            foundSpawnPoint = valid && IsSpawnPointValid(spawnPoint);
        }

        return foundSpawnPoint;
    }

    protected override float GetMonsterPreventDespawnTime()
    {
        return _monsterDespawnDelay;
    }

    protected override float GetMaxSpawnDistance()
    {
        // A positive delay raises the distance cap to 1000; otherwise the inherited _farDespawn
        // flag picks 70 or 35.
        if ( _monsterDespawnDelay > 0 )
        {
            return 1000.0f;
        }

        return _farDespawn ? 70 : 35;
    }
}
