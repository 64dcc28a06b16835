/*
 * Snaps the body down onto the first ground below it, once per enable. CanExecute stays false
 * after that until OnDisable clears the flag.
 */
using UnityEngine;

public class SpawnOnGroundBehaviour : BaseBehaviour
{
	bool _hasSpawned;

	protected override void OnDisable()
	{
		this._hasSpawned = false;

		base.OnDisable();
	}

	protected override void InitiateInternal()
	{
		this._hasSpawned = true;

		var hit = Physics2D.Raycast(this._rbProxy.position, Vector2.down, float.MaxValue, GameUtil.GetLayerMaskFromLayer((int)LayerType.COLLIDE_PASSTHROUGH_ONLY));

		// Offset from the body position to the bottom of the collider. Example: if the bottom is 1
		// unit below, the offset is -1 and the body lands 1 unit above the hit point.
		float offset = this._manager.physicsManager._bodyCollider.bounds.min.y - this._rbProxy.position.y;

		if (hit.collider != null)
		{
			// If nothing is hit below, the position is left unchanged.
			this._rbProxy.position = hit.point - offset * Vector2.up;
		}

		base.InitiateInternal();
	}

	public override bool CanExecute()
	{
		return !this._hasSpawned;
	}
}
