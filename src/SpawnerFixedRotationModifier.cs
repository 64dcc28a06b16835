/*
 * Gives every spawned object the same absolute rotation, the turn that takes _baseDirection onto
 * _fixedDirection, whatever way the spawner faces. An optional random twist around z is added.
 */
using UnityEngine;

public class SpawnerFixedRotationModifier : SpawnerModifier
{
    public Vector2 _baseDirection = Vector2.right;

    public Vector2 _fixedDirection = Vector2.down;

    [Tooltip("Apply an additional random rotation between -rotationRandomness and +rotationRandomness (in degrees)")]
    public float _rotationRandomness;

    public override void ModifySpawnedObject(GameObject spawnedObject)
    {
        // Get the angle between the base direction and the target direction
        Quaternion rotation = Quaternion.FromToRotation(_baseDirection, _fixedDirection);
        // Apply rotation
        spawnedObject.transform.rotation = rotation;

        // Right to down is a -90 degree turn; a randomness of 15 then adds between -15 and +15
        // degrees.
        if (_rotationRandomness > 0)
        {
            spawnedObject.transform.Rotate(new Vector3(0, 0, 1), Mathf.Lerp(-_rotationRandomness, _rotationRandomness, Random.value));
        }
    }
}
