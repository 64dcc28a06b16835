/*
 * After enabling, samples a random point inside the colliders under _ColliderHolder each frame and
 * moves _target to the first point that passes CanChangePosition. After _timeToFindValidPosition
 * seconds the object deactivates itself and clears the found flag, so the next enable searches
 * again.
 */
using UnityEngine;

/// <summary>
/// When attached to a game object with a collider, finds a valid position inside the collider target area
/// and changes the position of a child object
/// </summary>
public class ChangeTargetPositionRandomlyInsideColliderOnEnable : MonoBehaviour
{
	public Transform    _target;
	public Transform    _ColliderHolder;
	public float        _cancelRadiusCheck;

	private bool 		_positionFound = false;

	public LayerType    _cancelOnLayer = LayerType.UNDEFINED;
	public float        _timeToFindValidPosition = 5;

    protected virtual void OnEnable()
    {
    	Invoke("DisableSelf", _timeToFindValidPosition);
    }

    void Update()
    {
        Vector3 potentialSpawnPosition = CollidersSpawner.FindRandomPointInColliders(_ColliderHolder, false);

        // Acts as an if: it sets _positionFound on its first pass, so the target moves at most
        // once per enable even though sampling continues every frame.
        while (!_positionFound && CanChangePosition(potentialSpawnPosition))
        {
        	_positionFound         = true;
        	_target.transform.position = potentialSpawnPosition;
        }
    }

    protected virtual bool CanChangePosition(Vector3 potentialSpawnPosition)
    {
    	bool canSpawn = true;
        Collider2D checkCollider = null;

        if (canSpawn && (_cancelOnLayer != LayerType.UNDEFINED))
        {
            // LayerType values are used as layer indices, so layer 8 gives mask 256; any collider
            // on that layer within _cancelRadiusCheck rejects the point.
            int cancelLayerMask = 1 << (int)_cancelOnLayer;
            checkCollider = Physics2D.OverlapCircle(potentialSpawnPosition, _cancelRadiusCheck, cancelLayerMask);
            if (checkCollider != null)
            {
                canSpawn = false;
            }
        }

        return canSpawn;
    }

    void DisableSelf()
    {
    	_positionFound = false;
    	gameObject.SetActive(false);
    }
}
