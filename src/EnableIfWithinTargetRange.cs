/*
 * Shows the object only after the distance condition has held continuously for more than
 * _timeWithinRange seconds. It uses separate distances for showing and hiding the object.
 */
using UnityEngine;

public class EnableIfWithinTargetRange : EnableIfCloseToTarget
{
	public float _disableDistance = 50;
	public float _timeWithinRange = 3;
	private float _timer;

	protected override void Update ()
	{
		if (_objectToToggle != null && _target != null)
		{
			bool condition = Condition();
			
			if (condition)
			{
				_timer += Time.deltaTime;
			}
			
			else
			{
				// Any frame that fails the condition restarts the wait from zero.
				_timer = 0;
			}
			
			_objectToToggle.SetActive(condition && _timer > _timeWithinRange);
		}
	}
	
	protected override bool Condition()
	{
		// While hidden, the object needs the target within _distance. Once shown, it stays until
		// the target is beyond _disableDistance.
		if (!_objectToToggle.activeSelf)
			return Vector2.Distance(GetTargetPosition(), _target.GetClosestTarget(this.transform, float.MaxValue).transform.position) <= _distance;
		
		return Vector2.Distance(GetTargetPosition(), _target.GetClosestTarget(this.transform, float.MaxValue).transform.position) <= _disableDistance;
	}
}
