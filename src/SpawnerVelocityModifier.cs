/*
 * Launches a spawned object outward from this spawner at a random speed between the limits.
 * _directionRandomness spreads the direction as a fraction of a full turn, and at 1 or more the
 * direction is fully random.
 */
using UnityEngine;

public class SpawnerVelocityModifier : SpawnerModifier
{
    public float _directionRandomness;
    public float _minVelocity = 5;
    public float _maxVelocity = 10;
            
    public override void ModifySpawnedObject(GameObject spawnedObject)
    {
        Vector2 fireDir;
        if (_directionRandomness < 1)
        {
            fireDir = (Vector2)(spawnedObject.transform.position - transform.position);
            fireDir.Normalize();
            if (_directionRandomness > 0)
            {
                // A value of 0.25 turns the direction up to 45 degrees either side of straight
                // outward.
                fireDir = Quaternion.Euler(0, 0, (0.5f - Random.value) * _directionRandomness * 360) * fireDir;
            }
        }
        else
        {
            fireDir = Random.insideUnitCircle.normalized;
        }
        spawnedObject.GetComponent<Rigidbody2D>().velocity = fireDir * (_minVelocity + (_maxVelocity - _minVelocity) * Random.value);
    }
}
