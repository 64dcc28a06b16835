/*
 * Turns each spawned object so that _baseDirection points at the target closest to that object,
 * ignoring any difference in z, then applies the optional random twist.
 */
using UnityEngine;

public class SpawnerRotationModifier : SpawnerModifier
{
	public ObjectTarget _target;
	public Vector2 _baseDirection = Vector2.right;

    [Tooltip("Apply an additional random rotation between -rotationRandomness and +rotationRandomness (in degrees)")]
    public float _rotationRandomness;
			
	public override void ModifySpawnedObject(GameObject spawnedObject)
	{
		// Find closest target
		GameObject target = _target.GetClosestTarget(spawnedObject.transform, float.MaxValue);
		// Get the angle between the base direction and the target direction
		Quaternion rotation = Quaternion.FromToRotation(_baseDirection, (Vector2)(target.transform.position - spawnedObject.transform.position));
		// Apply rotation
		spawnedObject.transform.rotation = rotation;

        // At zero or below no twist is added, so the aim stays exact.
        if (_rotationRandomness > 0)
        {
            spawnedObject.transform.Rotate(new Vector3(0, 0, 1), Mathf.Lerp(-_rotationRandomness, _rotationRandomness, Random.value));
        }
	}
}
