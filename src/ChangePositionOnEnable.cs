using UnityEngine;

/// <summary>
/// On enable, moves an object (or its closest target) to the target position plus an offset
/// </summary>
public class ChangePositionOnEnable : MonoBehaviour
{
	public Transform    _targetPosition; //If the target position is an ObjectTarget holding many transforms, it will match the closest one
	public GameObject   _objectToMove; 
	public Vector2      _positionOffset;

	void OnEnable() 
    {
        // An ObjectTarget on the mover means the closest of its targets is moved instead of
        // _objectToMove itself.
        ObjectTarget sourceTarget = _objectToMove.GetComponent<ObjectTarget>();
        // Distance is measured from this component's transform, not from the object being moved.
        GameObject   source       = sourceTarget != null ? sourceTarget.GetClosestTarget(transform, float.MaxValue) : _objectToMove;

        ObjectTarget targetTarget = _targetPosition.GetComponent<ObjectTarget>();
        Transform    target       = targetTarget != null ? targetTarget.GetClosestTarget(transform, float.MaxValue).transform : _targetPosition;

        // The offset is added in world space, and z comes from the target.
        source.transform.position = target.position + (Vector3)_positionOffset;
    }
}
