/*
 * Sequence step that scales the target from an initial scale to a randomized final scale over a
 * set time, with optional easing, and ends the sequence on arrival.
 */
using UnityEngine;

public class ScaleSequence : SequentiableBehaviour
{
	public float _scaleTime;

	public Transform _target;

	public Vector3 _initialScale = Vector3.one;

	public Vector3 _finalScale = Vector3.one;

	public Vector3 _additionalRandomScale = Vector3.zero;

	public bool _useSmoothStep = true;

	private float _startTime;

	private Vector3 _trueFinalScale;

	private void OnEnable()
	{
		_startTime = Time.time;
		_trueFinalScale = _finalScale + Random.value * _additionalRandomScale;
	}

	private void Update()
	{
		// A duration of zero or less jumps straight to the final scale.
		float num = ((!(_scaleTime > 0f)) ? 1f : ((Time.time - _startTime) / _scaleTime));
		if (_useSmoothStep)
		{
			num = Mathf.SmoothStep(0f, 1f, num);
		}
		_target.localScale = Vector3.Lerp(_initialScale, _trueFinalScale, num);
		if (num >= 1f)
		{
			EndSequence();
		}
	}
}
