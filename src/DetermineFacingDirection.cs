/*
 * When enabled, points a toggle loop at either the right or the left spawner, depending on which
 * side of this object the closest target lies.
 */
using UnityEngine;

public class DetermineFacingDirection : MonoBehaviour
{
    public ObjectTarget _targetObject;
    public ToggleObjectLoop _loop;
    public GameObject _spawnerRight;
    public GameObject _spawnerLeft;
    int changeSpawner;

    void OnEnable()
    {
        GameObject _target = _targetObject.GetClosestTarget(transform);
        Vector3 direction = (_target.transform.position - transform.position);
        // Vector3.Angle is unsigned, so below 90 degrees means the target is to the right. Exactly
        // 90, where the target is straight above or below, picks the left spawner.
        float angle = Vector3.Angle(direction, Vector2.right);
        if (angle < 90)
        {
            changeSpawner = 1;
            ChangeSpawner();
        }
        else
        {
            changeSpawner = 0;
            ChangeSpawner();
        }
        
    }

    void ChangeSpawner()
    {
        if(changeSpawner == 1)
        {
            _loop._targetObject = _spawnerRight;
        }
        else if (changeSpawner == 0)
        {
            _loop._targetObject = _spawnerLeft;
        }
            
    }
}
