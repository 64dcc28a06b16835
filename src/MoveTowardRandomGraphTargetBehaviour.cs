/*
 * Wanders over a graph of targets. Each Edge holds an ObjectTarget and the Nodes it may lead to,
 * and each Node names the Edge it enters through edgeName. Start picks the edge whose target is
 * nearest, then a random node from it. Each run moves toward that node's closest target until it
 * leaves the distance band. Termination switches to the edge the node names, picks a new random
 * node and flips direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveTowardRandomGraphTargetBehaviour : MoveBehaviour
{
	public float _distance;
	public float _minDistance;
	public bool _onlyConsiderXForDistance;
	public bool _alwaysFaceTarget;

	[System.Serializable]
	public class Edge
	{
		public string edgeName;
		public ObjectTarget currentTarget;
		public List<Node> _links = new List<Node>();
	}

	[System.Serializable]
	public class Node
	{
		public ObjectTarget target;
		public string name = "Left";
	}

	public List<Edge> _targetEdges = new List<Edge>();
	protected Edge _currentEdge;
	protected Node _nextNode;
	private bool _nextNodeIsDirty;

	protected void Start()
	{
		float neartestDistance = float.PositiveInfinity;
		int edgeIndex = -1;

		for (int i = 0; i < _targetEdges.Count; i++)
		{
			// Squared distances to each edge's closest target are compared, and the first strictly
			// nearest edge wins.
			Vector2 closestTarget = (Vector2)_targetEdges[i].currentTarget.GetClosestTarget(transform, _distance).transform.position;
			float distance = (closestTarget - _rbProxy.position).sqrMagnitude;

			if (neartestDistance > distance)
			{
				neartestDistance = distance;
				edgeIndex = i;
			}
		}

		if (edgeIndex != -1)
		{
			_currentEdge = _targetEdges[edgeIndex];
		}
		else
		{
			// Reached when no edge's distance compares below infinity.
			Debug.LogError(this._objectRoot.name + " Cannot find a starting position to move to, defaults to first element in list: " + _targetEdges[0].edgeName);
			_currentEdge = _targetEdges[0];
		}

		_nextNode = GetTargetNode(); 
	}

	protected override void TerminateInternal()
	{
		SetNewCurrentEdge();
		_nextNode = GetTargetNode();
		// The dirty flag makes the next CanExecute return false once and clear itself, so the
		// behaviour doesn't restart at once toward the new node.
		_nextNodeIsDirty = true;
		_direction.x = -_direction.x;
		_lastActiveDirection = _direction;
		base.TerminateInternal();

	}

	protected override void ExecuteInternal()
	{
		Vector2 target = GetTargetPoint();

		if (CheckEndCondition(target))
		{
			Terminate();
		}
		else
		{
			_direction = GetNewDirection(target);
			base.ExecuteInternal();

			if (_alwaysFaceTarget)
			{
				_direction = (target - _rbProxy.position).normalized;
				_lastActiveDirection = _direction;
			}
		}
	}

	private bool IsOutOfRange(Vector2 followPoint)
	{
		Vector2 deltaPosition = followPoint - _rbProxy.position;
		// Both modes compare a squared distance against squared limits.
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

	protected virtual Vector2 GetTargetPoint()
	{
		return (Vector2)_nextNode.target.GetClosestTarget(transform, _distance).transform.position;
	}

	protected virtual Node GetTargetNode()
	{
		// The int upper bound is exclusive, so 3 links give index 0, 1 or 2.
		int edgeIndex = UnityEngine.Random.Range(0, _currentEdge._links.Count);

		return _currentEdge._links[edgeIndex];

	}

	protected virtual void SetNewCurrentEdge()
	{
		for (int i = 0; i < _targetEdges.Count; i++)
		{
			// If several edges share the node's name the last match wins; if none match, the
			// current edge is kept.
			if (_nextNode.name == _targetEdges[i].edgeName)
			{
				_currentEdge = _targetEdges[i];
			}
		}
	}

	public override bool CanExecute()
	{
		// Needs a node with a target and no pending dirty flag; the behaviour then starts only
		// when that node's closest target lies inside the distance band.
		if(_nextNode != null && _nextNode.target != null && !_nextNodeIsDirty)
			return !IsOutOfRange(GetTargetPoint());
		_nextNodeIsDirty = false;
		return false;
	}
}
