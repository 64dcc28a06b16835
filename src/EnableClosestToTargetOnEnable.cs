/*
 * On enable, activates whichever listed object lies nearest, in 2D, to the closest target, and
 * remembers that object. On disable, the two flags can deactivate that object, or all of them.
 */
using UnityEngine;

public class EnableClosestToTargetOnEnable : MonoBehaviour
{
	public GameObject[] _objectsToToggle;
	public ObjectTarget _target;
	public bool _disableCurrentObjectToToggleOnDisable;
	public bool _disableAllObjectsToToggleOnDisable;
	private GameObject _currentObjectToToggle;

	protected virtual void OnEnable()
	{
		if (_objectsToToggle != null && _target != null)
		{
			_currentObjectToToggle = GetClosest();
			
			if (_currentObjectToToggle != null)
			{
				_currentObjectToToggle.SetActive(true);
			}
		}
	}
	
	protected virtual GameObject GetClosest()
	{
		float distance = Mathf.Infinity;
		GameObject closest = null;
		
		for (int i = 0; i < _objectsToToggle.Length; i++)
		{
			// The closest target is queried again on every iteration with unlimited range, and
			// only x and y count. When two objects are equally close, the earlier one is kept.
			float dist = Vector2.Distance(_objectsToToggle[i].transform.position, _target.GetClosestTarget(transform, float.MaxValue).transform.position);

			if (dist < distance)
			{
				distance = dist;
				closest = _objectsToToggle[i];
			}
		}
		
		return closest;
	}
	
	protected virtual void OnDisable()
	{
		// The remembered object is never reset, so a later enable that finds no object leaves the
		// previous one here.
		if (_disableCurrentObjectToToggleOnDisable && _currentObjectToToggle != null)
		{
			_currentObjectToToggle.SetActive(false);
		}
		
		if (_disableAllObjectsToToggleOnDisable)
		{
			for (int i = 0; i < _objectsToToggle.Length; i++)
			{
				_objectsToToggle[i].SetActive(false);
			}
		}
	}
}
