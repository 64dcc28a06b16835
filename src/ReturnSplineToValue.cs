/*
 * Moves a spline follower's progress toward _targetValue at a fixed rate per second. With _loop
 * set, it then moves back to the progress it had on enable, and repeats. The optional object is
 * enabled whenever a target is reached.
 */
using UnityEngine;

public class ReturnSplineToValue : MonoBehaviour
{
	public float _targetValue;
	public float _adjustSpeed;
	public bool _loop;
	public bool _scaleSpeedByDistanceBetweenEnds;
	public FollowSplineProgress _splineFollower;
	public GameObject _enableWhenComplete;

	private float _initialPosValue;
	private float _targetEndValue;
	private float _usedSpeed;
	private bool _loopingBack;

	void OnEnable()
	{
		_initialPosValue = _splineFollower.progress;
		_targetEndValue = _targetValue;
		// Dividing by the straight distance between the spline ends turns the speed into world
		// units per second rather than progress per second.
		_usedSpeed = _scaleSpeedByDistanceBetweenEnds ? _adjustSpeed / Vector2.Distance( _splineFollower.GetSplineProgressPosition( 0f ), _splineFollower.GetSplineProgressPosition( 1f ) ) : _adjustSpeed;
	}

	void Update()
	{
		// Measured before this frame's step, so arrival is detected on the frame after progress
		// reaches the target.
		float distToTarget = _targetEndValue - _splineFollower.progress;

		if ( _loopingBack )
			_splineFollower.progress += Mathf.Max( Mathf.Sign( distToTarget ) * Time.deltaTime * _usedSpeed, distToTarget );
		else
			_splineFollower.progress += Mathf.Min( Mathf.Sign( distToTarget ) * Time.deltaTime * _usedSpeed, distToTarget );

		if ( _enableWhenComplete != null && distToTarget == 0f )
		{
			_enableWhenComplete.SetActive( true );
		}
		if ( _loop && distToTarget == 0f )
		{
			if ( !_loopingBack )
			{
				_targetEndValue = _initialPosValue;
				_loopingBack = true;
			}
			else
			{
				_targetEndValue = _targetValue;
				_loopingBack = false;
			}
		}
	}
}
