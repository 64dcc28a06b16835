/*
 * Moves this object toward the closest target found by _followObject plus an offset, per enabled
 * axis and clamped to a box between two limit transforms. A positive speed steps toward the goal
 * each LateUpdate; zero or less snaps to it, and OnEnable can snap once.
 */
using UnityEngine;

public class FollowObjectMovement : MonoBehaviour
{
	public ObjectTarget _followObject;

	public Vector2 _targetOffset;

	public float _moveSpeed = 5f;

	public bool _followX = true;

	public bool _followY = true;

	public bool _recenterOnEnable = true;

	[Header("If both limit are set, will clamp in a box defined by both (will handle rotation correctly)")]
	public Transform _limitA;

	public Transform _limitB;

	private GameObject _target;

	private void LateUpdate()
	{
		this._target = this._followObject.GetClosestTarget(base.transform, float.MaxValue);
		if (this._target)
		{
			Vector2 targetPos = this._target.transform.position;
			Vector2 v = this.ClampPosition(targetPos + this._targetOffset);
			if (this._moveSpeed > 0f)
			{
				Vector2 a = v - (Vector2)base.transform.position;
				if (!this._followX)
				{
					a.x = 0f;
				}
				if (!this._followY)
				{
					a.y = 0f;
				}
				// The step is capped at the remaining gap: at speed 5 and 0.02 s a frame a 2-unit
				// gap shrinks by 0.1, while a 0.05 gap closes fully; a zero gap divides to
				// infinity, which Mathf.Min caps at 1, moving by nothing.
				base.transform.position += (Vector3)a * Mathf.Min(this._moveSpeed * Time.deltaTime / a.magnitude, 1f);
			}
			else
			{
				base.transform.position = new Vector3(this._followX ? v.x : base.transform.position.x, this._followY ? v.y : base.transform.position.y, base.transform.position.z);
			}
		}
	}

	/// <summary>
	/// Clamps each axis between the two limits' world coordinates, taking the smaller as minimum;
	/// if either limit is unset the position passes through unchanged.
	/// </summary>
	private Vector2 ClampPosition(Vector2 targetPos)
	{
		if (this._limitA && this._limitB)
		{
			if (this._limitA.position.x > this._limitB.position.x)
			{
				targetPos.x = Mathf.Clamp(targetPos.x, this._limitB.position.x, this._limitA.position.x);
			}
			else
			{
				targetPos.x = Mathf.Clamp(targetPos.x, this._limitA.position.x, this._limitB.position.x);
			}
			if (this._limitA.position.y > this._limitB.position.y)
			{
				targetPos.y = Mathf.Clamp(targetPos.y, this._limitB.position.y, this._limitA.position.y);
			}
			else
			{
				targetPos.y = Mathf.Clamp(targetPos.y, this._limitA.position.y, this._limitB.position.y);
			}
		}
		return targetPos;
	}

	private void OnEnable()
	{
		if (this._recenterOnEnable)
		{
			// As in LateUpdate, nothing moves when no target was found.
			GameObject target = this._followObject.GetClosestTarget(base.transform, float.MaxValue);
			if (!target)
			{
				return;
			}
			Vector2 targetPos = target.transform.position;
			Vector2 v = this.ClampPosition(targetPos + this._targetOffset);
			if (!this._followX)
			{
				v.x = base.transform.position.x;
			}
			if (!this._followY)
			{
				v.y = base.transform.position.y;
			}
			// Z is kept, so only the plane position changes.
			base.transform.position = new Vector3(v.x, v.y, base.transform.position.z);
		}
	}
}
