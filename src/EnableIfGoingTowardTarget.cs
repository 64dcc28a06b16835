/*
 * Each frame, shows the object only when this body is moving toward the closest target and that
 * target is within _maxDistance.
 */
using UnityEngine;

public class EnableIfGoingTowardTarget : MonoBehaviour
{
	public GameObject _objectToToggle;
	public ObjectTarget _target;
	public float _minTowardRatio;
	public float _maxDistance = 50;
	private Rigidbody2D _rigidbody;

	private void Start()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
	}

	private void Update()
	{
		Vector2 targetPosition = _target.GetClosestTarget(transform, float.MaxValue).transform.position;
		// The dot of two unit vectors is the cosine of the angle between them. A ratio of 0.5
		// accepts up to 60 degrees off course. Zero velocity normalizes to zero, which gives a dot
		// of 0.
		bool goingTowardTarget = Vector2.Dot(_rigidbody.velocity.normalized, (targetPosition - _rigidbody.position).normalized) > _minTowardRatio;
		
		if (!goingTowardTarget || Vector2.Distance(transform.position, targetPosition) > _maxDistance)
		{
			_objectToToggle.SetActive(false);
		}
		
		else
		{
			_objectToToggle.SetActive(true);
		}
	}
}
