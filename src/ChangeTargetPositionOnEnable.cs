/*
 * On enable, moves the ObjectTarget entry closest to this object onto the position transform plus
 * the 2D offset.
 */
using UnityEngine;

public class ChangeTargetPositionOnEnable : MonoBehaviour 
{
	public ObjectTarget _target;
	public Transform    position;
	public Vector2      _positionOffset;

	void OnEnable()
    {
	    var target = _target.GetClosestTarget(transform, float.MaxValue);
        target.transform.position = position.position + (Vector3) _positionOffset;
    }
}
