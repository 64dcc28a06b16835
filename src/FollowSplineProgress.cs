/*
 * Places this object on a Bezier spline at a 0 to 1 progress and can turn it along the spline's
 * direction; setting progress or editing in the inspector clamps and repositions.
 */
using System;
using UnityEngine;

public class FollowSplineProgress : MonoBehaviour
{
	[SerializeField]
	private BezierSpline _spline;

	[SerializeField]
	private bool _adjustDirection;

	[Range(0f, 1f)]
	[SerializeField]
	private float _progress;

	[SerializeField]
	private Vector2 _baseDirection = Vector2.right;

	public float progress
	{
		get
		{
			return this._progress;
		}
		set
		{
			// Equal values skip repositioning; the clamp runs after the store, so setting 1.5
			// stores 1.
			if (this._progress != value)
			{
				this._progress = value;
				this.UpdateProgress();
			}
		}
	}

	public Vector2 GetSplineProgressPosition(float progress)
	{
		return this._spline.GetPoint(Mathf.Clamp01(progress), true);
	}

	public Vector2 GetSplineProgressDirection(float progress)
	{
		return this._spline.GetDirection(Mathf.Clamp01(progress));
	}

	private void OnValidate()
	{
		this.UpdateProgress();
	}

	private void UpdateProgress()
	{
		this._progress = Mathf.Clamp01(this._progress);
		Vector3 point = this._spline.GetPoint(this._progress, true);
		base.transform.position = point;
		if (this._adjustDirection)
		{
			Vector2 a = this._spline.GetDirection(this._progress);
			Vector2 vector = this._baseDirection;
			// A mirrored scale flips the reference direction: x scale -1 turns right into left
			// before the rotation is computed.
			vector.Scale(base.transform.lossyScale);
			base.transform.rotation = Quaternion.FromToRotation(vector, a);
		}
	}
}
