/*
 * Moves toward random points inside the colliders under _collisionHolder without stopping. It
 * picks a new point when it is within two frames of travel horizontally.
 */
using UnityEngine;

public class WanderBehaviour : MoveBehaviour
{
	public GameObject _collisionHolder;
	public float _minimumDistance = 10f;

	Vector2 _targetPoint;

	protected override void InitiateInternal()
	{
		base.InitiateInternal();

		this.UpdateTargetPoint();
	}

	private void UpdateTargetPoint()
	{
		bool foundValidPoint = false;

		// Keeps sampling until it finds a point more than _minimumDistance away horizontally.
		while (!foundValidPoint)
		{
			this._targetPoint = CollidersSpawner.FindRandomPointInColliders(this._collisionHolder.transform, false);

			if (Mathf.Abs(this._rbProxy.position.x - this._targetPoint.x) > this._minimumDistance)
			{
				foundValidPoint = true;
			}
		}
	}

	protected override void ExecuteInternal()
	{
		this._direction = (this._targetPoint - this._rbProxy.position).normalized;

		base.ExecuteInternal();

		if (Mathf.Abs(this._targetPoint.x - this._rbProxy.position.x) <= this._speed * Time.deltaTime * 2f)
		{
			this.UpdateTargetPoint();
		}
	}

	public override bool CanExecute()
	{
		return true;
	}
}
