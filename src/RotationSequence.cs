/*
 * Sequence step that eases the target's Z rotation from its starting angle by a set amount over a
 * set time, measured from enable, then ends the sequence.
 */
using UnityEngine;

public class RotationSequence : SequentiableBehaviour
{
	public float _rotationTime;

	public float _rotation;

	public Transform _target;

	public bool _resetRotationOnEnd;

	public bool _useSmoothStep = true;

	private float _initialRotation;

	private float _startTime;

	private float _rotationValue;

	protected virtual void Awake()
	{
		// A target that carries an ObjectTarget is replaced by its closest target to this object.
		ObjectTarget component = _target.GetComponent<ObjectTarget>();
		if (component != null)
		{
			_target = component.GetClosestTarget(base.transform, float.MaxValue).transform;
		}
		_initialRotation = _target.localRotation.eulerAngles.z;
	}

	protected override void EndSequence()
	{
		if (_resetRotationOnEnd)
		{
			_target.localRotation = Quaternion.AngleAxis(_initialRotation, Vector3.forward);
		}
		base.EndSequence();
	}

	protected virtual void OnEnable()
	{
		_startTime = Time.timeSinceLevelLoad;
	}

	protected virtual void FixedUpdate()
	{
		float lerpValue = (Time.timeSinceLevelLoad - _startTime) / _rotationTime;
		// E.g. 90 degrees over 2 seconds, 1 second in: progress 0.5 smooths to 0.5, giving 45
		// degrees past the start.
		_rotationValue = CalculateRotation(lerpValue) * _rotation + _initialRotation;
		_target.localRotation = Quaternion.AngleAxis(_rotationValue, Vector3.forward);
		if (lerpValue >= 1f)
		{
			EndSequence();
		}
	}

	protected virtual float CalculateRotation(float lerpValue)
	{
		if (_useSmoothStep)
		{
			lerpValue = Mathf.SmoothStep(0f, 1f, lerpValue);
		}
		return lerpValue;
	}
}
