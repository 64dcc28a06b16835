/*
 * Configures a spawned object after it appears. It hands a target to the ITargetModifier in the
 * object's children, and can also aim the object at that target and scale it. The target is
 * _targetModifier when set; otherwise one entry of _smartTarget's list is picked as the furthest
 * or nearest, measured from this spawner to each entry's closest instance. Rotation reads the
 * target back from the modifier, so it uses whatever the modifier holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnerTargetModifier : SpawnerModifier
{
    public enum ChooseTargetType
    {
        BY_MAX_DISTANCE,
        BY_MIN_DISTANCE,
    }


    [System.Serializable]
    public class TargetDefine
    {
        public ChooseTargetType _targetType;
        /// <summary>
        /// Candidates for the distance-based pick; each is measured by its instance closest to this
        /// spawner.
        /// </summary>
        public List<ObjectTarget> _multiplePossibleTargets = new List<ObjectTarget>();
    }

    [Header("Target Modifier")]
    public ObjectTarget _targetModifier;
    public TargetDefine _smartTarget;

    [Header("Rotation Modifier")]
	public bool _useRotationModifier;
    [Tooltip("Apply an additional random rotation between -rotationRandomness and +rotationRandomness (in degrees)")]
    public float _rotationRandomness;

    [Header("Scale Modifier")]
	public bool _useScaleModifier;

    public Vector2 _baseDirection = Vector2.right;
    public float _scaleModifier = 1;
			
	public override void ModifySpawnedObject(GameObject spawnedObject)
	{
        // update the modifier
        ITargetModifier modifier = spawnedObject.GetComponentInChildren<ITargetModifier>(true);
        // The search above includes inactive children; when no modifier is found, no target is
        // set.
        if (modifier != null)
        {
            // An explicit target takes priority over the smart pick.
            if (_targetModifier != null)
            {
                modifier.SetTarget(_targetModifier);
            }
            else if (_smartTarget._multiplePossibleTargets != null)
            {
                switch (_smartTarget._targetType)
                {
                    case ChooseTargetType.BY_MAX_DISTANCE:
                        modifier.SetTarget(GetFurthestTarget());
                        break;
                    case ChooseTargetType.BY_MIN_DISTANCE:
                        modifier.SetTarget(GetClosestTarget());
                        break;
                    default:
                        break;
                }
            }
        }

        if (_useRotationModifier)
		{
			ModifySpawnedObjectRotation(spawnedObject, modifier.GetTarget());
		}

		if (_useScaleModifier)
		{
			ModifySpawnedObjectScale(spawnedObject);
		}

	}

	void ModifySpawnedObjectRotation(GameObject spawnedObject, ObjectTarget target)
	{
		// Find closest target
		GameObject closestTarget = target.GetClosestTarget(spawnedObject.transform, float.MaxValue);
		// Get the angle between the base direction and the target direction
		Quaternion rotation = Quaternion.FromToRotation(_baseDirection, closestTarget.transform.position - spawnedObject.transform.position);
		// Apply rotation
		spawnedObject.transform.rotation = rotation;
        if (_rotationRandomness > 0)
        {
            spawnedObject.transform.Rotate(new Vector3(0, 0, 1), Mathf.Lerp(-_rotationRandomness, _rotationRandomness, Random.value));
        }
	}

	private void ModifySpawnedObjectScale(GameObject spawnedObject)
	{
		// x and y are multiplied and z is kept, so 0.5 on a 2 by 2 object gives 1 by 1.
		spawnedObject.transform.localScale = new Vector3(spawnedObject.transform.localScale.x * _scaleModifier, spawnedObject.transform.localScale.y * _scaleModifier, spawnedObject.transform.localScale.z);
	}
    
    private ObjectTarget GetFurthestTarget()
    {
        // Starting at 0 with a strict comparison means ties keep the earlier entry and an empty
        // list returns null.
        float curDistance = 0;

        ObjectTarget furthestTarget = null;
        for (int i = 0; i < _smartTarget._multiplePossibleTargets.Count; i++)
        {
            Vector2 targetPosition = _smartTarget._multiplePossibleTargets[i].GetClosestTarget(transform, float.MaxValue).transform.position;
            // Squared distances rank targets the same way as real distances, without a square
            // root.
            float distance = (targetPosition - (Vector2)gameObject.transform.position).sqrMagnitude;

            // remember the largest distance
            if (curDistance < distance)
            {
                curDistance = distance;
                furthestTarget = _smartTarget._multiplePossibleTargets[i];
            }
        }


        return furthestTarget;
    }

    private ObjectTarget GetClosestTarget()
    {
        // Any finite distance beats infinity, so the first entry is taken; ties keep the earlier
        // one and an empty list returns null.
        float curDistance = float.PositiveInfinity;

        ObjectTarget closestTarget = null;
        for (int i = 0; i < _smartTarget._multiplePossibleTargets.Count; i++)
        {
            Vector2 targetPosition = _smartTarget._multiplePossibleTargets[i].GetClosestTarget(transform, float.MaxValue).transform.position;
            float distance = (targetPosition - (Vector2)gameObject.transform.position).sqrMagnitude;

            // remember the closest distance
            if (curDistance > distance)
            {
                curDistance = distance;
                closestTarget = _smartTarget._multiplePossibleTargets[i];
            }
        }


        return closestTarget;
    }
}
