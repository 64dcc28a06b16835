/*
 * Every frame, sets the toggled object active exactly when Condition holds. By default, Condition
 * holds when this transform is within _distance, in 2D, of the closest target, with the boundary
 * counted as within.
 */
using UnityEngine;

public class EnableIfCloseToTarget : MonoBehaviour
{
	public GameObject _objectToToggle;
	public ObjectTarget _target;
	public float _distance = 50;

	protected virtual void Update()
	{
		if (_objectToToggle != null && _target != null)
		{
			_objectToToggle.SetActive(Condition());
		}
	}
	
	protected virtual Vector2 GetTargetPosition()
	{
		return transform.position;
	}
	
	protected virtual bool Condition()
	{
		return Vector2.Distance(GetTargetPosition(), _target.GetClosestTarget(this.transform, float.MaxValue).transform.position) <= _distance;
	}
}
