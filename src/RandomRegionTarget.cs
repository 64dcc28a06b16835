/*
 * Supplies a target point at a random spot inside the colliders under _colliderHolder. The point
 * is moved only when it is queried more than _regenerationTime seconds after its last placement.
 * It is a GameObject created once, assigned to the current level when there is one, and destroyed
 * with this component.
 */
using UnityEngine;

public class RandomRegionTarget : ObjectTarget
{
	public float _regenerationTime = 4f;
	public GameObject _colliderHolder;
	GameObject _target;
	float _lastGenerationTime;

	public void OnDestroy()
	{
		if (_target != null)
		{
			Destroy(_target);
		}
	}

	public void Awake()
	{
		UpdateTarget();
	}

	public override GameObject GetTarget()
	{
		if (Time.timeSinceLevelLoad - _lastGenerationTime > _regenerationTime)
		{
			UpdateTarget();
		}

		return _target;
	}

	public override GameObject GetClosestTarget(Transform requestSource, float maxDistance)
	{
		if (Time.timeSinceLevelLoad - _lastGenerationTime > _regenerationTime)
		{
			UpdateTarget();
		}

		return _target;
	}

	void UpdateTarget()
	{
		// Unity's null check is also true for a destroyed object, so a point removed elsewhere is
		// created again here.
		if (_target == null)
		{
			_target = new GameObject();

			if (LevelLoader.GetInstance() != null && LevelLoader.GetInstance().CurrentLevel != null)
			{
				LevelLoader.GetInstance().CurrentLevel.AssignToCurrentLevel(_target.transform);
			}

			_target.name = "RegionTargetPoint";
		}
		
		_target.transform.position = CollidersSpawner.FindRandomPointInColliders(_colliderHolder.transform, false);
		_lastGenerationTime = Time.timeSinceLevelLoad;
	}
}
