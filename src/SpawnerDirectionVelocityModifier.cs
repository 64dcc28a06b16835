/*
 * Sets a spawned object's velocity. The direction is blended between _directionMin and
 * _directionMax and turned by this spawner's rotation, and the speed is random between the two
 * limits.
 */
using UnityEngine;

public class SpawnerDirectionVelocityModifier : SpawnerModifier
{
    public float _minVelocity = 5;
    public float _maxVelocity = 10;
    public Vector2 _directionMin = Vector2.right;
    public Vector2 _directionMax = Vector2.right;
            
    public override void ModifySpawnedObject(GameObject spawnedObject)
    {
        // The blend is linear, not angular: right and up at 0.5 give (0.5, 0.5), which is
        // normalized below to 45 degrees.
        Vector2 fireDir = Vector2.Lerp(_directionMin, _directionMax, Random.value);

        fireDir = transform.rotation * fireDir;
        
        fireDir.Normalize();
        spawnedObject.GetComponent<Rigidbody2D>().velocity = fireDir * Mathf.Lerp(_minVelocity, _maxVelocity, Random.value);
    }
}
