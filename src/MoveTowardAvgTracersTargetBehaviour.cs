/*
 * Moves the object toward the average position of FollowStraightLine tracers found under objects
 * tagged R4EvilAttachWall, and ends when that point leaves the distance band. CanExecute first
 * collects the tracers, but only from a container holding at least
 * _minimumTracerCountBeforeMoving; on later calls it reports whether their average is in range.
 * Execution steers toward the average and enables the rotation component. Termination stops the
 * body, destroys the tracer objects and flips the horizontal direction. Disabling activates the
 * spike flag of the nearer wall center.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveTowardAvgTracersTargetBehaviour : MoveBehaviour
{
	public int _minimumTracerCountBeforeMoving = 8;

	public GameObject[] _tracersContainers;
	public float _distance;
	public float _minDistance;
	public bool _onlyConsiderXForDistance;
	public bool _alwaysFaceTarget;
	public RotateToMatchVelocity _rotateFunctor;

	public GameObject _leftCenter;
	public GameObject _rightCenter;
	public GameObject _leftSpikesFlag;
	public GameObject _rightSpikesFlag;
	public GameObject _removeSpikesLeftFlag;
	public GameObject _removeSpikesRightFlag;

	List<FollowStraightLine> _tracers;
	bool _tracersInitialised;

	void Start()
	{
		// The tag search at Start replaces any container list set in the inspector.
		_tracersContainers = GameObject.FindGameObjectsWithTag("R4EvilAttachWall");
	}

	protected void FindTracers()
	{
		for (int i = 0; i < _tracersContainers.Length; i++)
		{
			FollowStraightLine[] targets = _tracersContainers[i].GetComponentsInChildren<FollowStraightLine>(true);

			// Each qualifying container builds a fresh list, so only the last qualifying
			// container's tracers are kept; e.g. with threshold 8, containers of 9 and then 10
			// tracers leave the 10.
			if (targets != null && targets.Length >= _minimumTracerCountBeforeMoving)
			{
				_tracers = new List<FollowStraightLine>();
				for (int j = 0; j < targets.Length; j++)
				{
					// Null entries and duplicates are skipped.
					if (targets[j] != null && !_tracers.Contains(targets[j]))
					{
						_tracers.Add(targets[j]);

					}
				}
				_tracersInitialised = true;
			}
		}
	}

	protected override void InitiateInternal()
	{
		_rotateFunctor.enabled = false;
		base.InitiateInternal();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		CheckDistanceFromWalls();
		// Clearing the flag makes the next CanExecute search for tracers again.
		_tracersInitialised = false;

		base.OnDisable();
	}
	public override bool CanBeInterrupted()
	{
		return false;
	}

	protected override void TerminateInternal()
	{
		_rotateFunctor.enabled = false;
		_manager.physicsManager.ChangeVelocityInternal(Vector2.zero);

		CleanTracers();

		// Reverses the horizontal direction and records it as the last active direction before the
		// base termination runs.
		_direction.x = -_direction.x;
		_lastActiveDirection = _direction;
		base.TerminateInternal();

	}

	void ResetFlagsSpikes()
	{
		_removeSpikesLeftFlag.SetActive(true);
		_removeSpikesRightFlag.SetActive(true);
	}

	void CheckDistanceFromWalls()
	{
		// Both removal flags are activated first, then one spike flag by proximity; a tie goes to
		// the right side.
		ResetFlagsSpikes();


		float distleft = (_leftCenter.transform.position - this.transform.position).magnitude;
		float distright = (_rightCenter.transform.position - this.transform.position).magnitude;

		if (distleft < distright)
		{
			_leftSpikesFlag.SetActive(true);
		}
		else
		{
			_rightSpikesFlag.SetActive(true);
		}
	}

	protected override void ExecuteInternal()
	{
		// Nothing happens until CanExecute has collected the tracers.
		if (_tracers != null)
		{
			Vector2 target = GetAvgTracerPoint();

			// The range check comes before moving, so on the step where the average leaves the
			// band the behaviour terminates instead of moving.
			if (CheckEndCondition(target))
			{
				Terminate();
			}
			else
			{
				_direction = GetNewDirection(target);
				if (!_rotateFunctor.enabled)
				{
					_rotateFunctor.enabled = true;
				}
				// The base step uses the _direction set just above; with _alwaysFaceTarget the
				// direction is then recomputed straight toward the target.
				base.ExecuteInternal();

				if (_alwaysFaceTarget)
				{
					_direction = (target - _rbProxy.position).normalized;
					_lastActiveDirection = _direction;
				}
			}
		}
	}

	protected virtual bool IsOutOfRange(Vector2 followPoint)
	{
		Vector2 deltaPosition = followPoint - _rbProxy.position;
		// In X-only mode the squared horizontal distance is compared against squared limits, e.g.
		// _distance 4 allows up to 4 units horizontally.
		float distance = _onlyConsiderXForDistance ? deltaPosition.x * deltaPosition.x : deltaPosition.sqrMagnitude;
		return distance > _distance * _distance || distance < _minDistance * _minDistance;
	}

	protected virtual bool CheckEndCondition(Vector2 followPoint)
	{
		return IsOutOfRange(followPoint);
	}

	protected virtual Vector2 GetNewDirection(Vector2 closestTarget)
	{
		return (closestTarget - _rbProxy.position).normalized;
	}
	public override bool CanExecute()
	{
		// The first call after enabling only collects tracers and returns false; range is tested
		// from the next call on.
		if (!_tracersInitialised)
		{
			FindTracers();
		}
		else if (_tracers != null)
		{
			if (!IsOutOfRange(GetAvgTracerPoint()))
				return true;
		}

		return false;
	}

	protected virtual Vector2 GetAvgTracerPoint()
	{
		// Tracers at (0,0) and (4,2) average to (2,1); an empty list returns the object's own
		// position, a zero offset that falls below any positive _minDistance.
		if (_tracers.Count != 0)
		{
			float avgX = 0.0f;
			float avgY = 0.0f;

			for (int i = 0; i < _tracers.Count; i++)
			{
				avgX += _tracers[i].transform.position.x;
				avgY += _tracers[i].transform.position.y;
			}

			Debug.DrawLine(transform.position, new Vector2( avgX / _tracers.Count, avgY / _tracers.Count), Color.red);


			return new Vector2(avgX / _tracers.Count, avgY / _tracers.Count);
		}
		return transform.position;
	}

	void CleanTracers()
	{
		// The search includes inactive children, so inactive tracers are destroyed too.
		_tracers.Clear();
		_tracers = null;
		for (int i = 0; i < _tracersContainers.Length; i++)
		{
			FollowStraightLine[] tracers = _tracersContainers[i].GetComponentsInChildren<FollowStraightLine>(true);

			for (int j = 0; j < tracers.Length; j++)
			{
				Destroy(tracers[j].gameObject);
			}
		}
	}
}
