/*
 * On enable, asks each ObjectTarget for its closest target to this object and shifts the moved
 * object by the offset from the source to the target, in X and Y only.
 */
using UnityEngine;

public class MatchTargetsPositions : MonoBehaviour
{
	public Transform _objectToMove;

	public ObjectTarget _positionSource;

	public ObjectTarget _positionTarget;

	private void OnEnable()
	{
		GameObject closestTarget = _positionSource.GetClosestTarget(base.transform, float.MaxValue);
		GameObject closestTarget2 = _positionTarget.GetClosestTarget(base.transform, float.MaxValue);
		Vector2 vector = closestTarget2.transform.position - closestTarget.transform.position;
		_objectToMove.transform.position += (Vector3)vector;
	}
}
