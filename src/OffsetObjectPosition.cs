/*
 * Follows the closest target and eases in an offset from zero to full over _offsetTime seconds,
 * optionally smoothed.
 */
using UnityEngine;

public class OffsetObjectPosition : MonoBehaviour {
	public ObjectTarget _followObject;
	public Vector2 _targetOffset;
	public float _offsetTime = 5f;
	public bool _useSmoothStep;
	private float _offsetRatio;
	
	// Update is called once per frame
	private void Update () {
		Vector2 targetTransform = _followObject.GetClosestTarget(transform, float.MaxValue).transform.position;

		transform.position = targetTransform + _targetOffset * (_useSmoothStep ? Mathf.SmoothStep(0, 1, _offsetRatio) : _offsetRatio);
		if (_offsetRatio < 1f) {
			// With _offsetTime of 5 and no smoothing, half the offset applies after 2.5 seconds.
			_offsetRatio += Time.deltaTime / _offsetTime;
		}
	}

	private void OnEnable() {
		transform.position = _followObject.GetClosestTarget(transform, float.MaxValue).transform.position;

		_offsetRatio = 0f;
	}
}
