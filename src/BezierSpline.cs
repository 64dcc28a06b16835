using UnityEngine;

/// <summary>
/// A chain of cubic Bezier curves: points 0-3 are the first curve, 3-6 the second, and so on, each
/// curve sharing its end point with the next. t runs from 0 to 1 over the whole chain, each curve
/// taking an equal share. Points are stored in local space like BezierCurve's. A looping spline
/// ends on its first point.
/// </summary>
public class BezierSpline : BezierCurve
{
	[SerializeField]
	private bool loop;

	public override bool Loop
	{
		get
		{
			return loop;
		}
	}

	public int CurveCount
	{
		get
		{
			return (points.Count - 1) / 3;
		}
	}

	/// <summary>
	/// Which curve t falls on (index of its first point) and t within that curve.
	/// </summary>
	private int GetCurveStart(ref float t)
	{
		int i;
		if (t >= 1f)
		{
			t = 1f;
			i = points.Count - 4;
		}
		else
		{
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return i;
	}

	protected override Vector3 GetPoint(float t)
	{
		int i = GetCurveStart(ref t);
		return Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t);
	}

	public override Vector3 GetVelocity(float t)
	{
		int i = GetCurveStart(ref t);
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t)) - transform.position;
	}
}
