using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A chain of cubic Bezier curves: points 0-3 are the first curve, 3-6 the second, and so on, each
/// curve sharing its end point with the next. t runs from 0 to 1 over the whole chain, each curve
/// taking an equal share. Points are stored in local space like BezierCurve's.
///
/// Each shared point has a control point mode that ties the two handles around it: Free leaves
/// them alone, Aligned keeps them on one line, Mirrored keeps them on one line at the same
/// distance. A looping spline ends on its first point.
/// </summary>
public class BezierSpline : BezierCurve
{
	[SerializeField]
	private List<BezierControlPointMode> modes = new List<BezierControlPointMode>();

	[SerializeField]
	private bool loop;

	public override bool Loop
	{
		get
		{
			return loop;
		}
		set
		{
			loop = value;
			if (value)
			{
				// The end joins the start: same point and same mode.
				modes[modes.Count - 1] = modes[0];
				SetControlPoint(0, points[0]);
			}
		}
	}

	public int ControlPointCount
	{
		get
		{
			return points.Count;
		}
	}

	public int CurveCount
	{
		get
		{
			return (points.Count - 1) / 3;
		}
	}

	public Vector3 GetControlPoint(int index)
	{
		return points[index];
	}

	/// <summary>
	/// Moves a point (local space). Moving a shared point carries its two handles along; moving a
	/// handle re-applies the mode to the handle on the other side.
	/// </summary>
	public void SetControlPoint(int index, Vector3 point)
	{
		if (index % 3 == 0)
		{
			Vector3 delta = point - points[index];
			if (loop)
			{
				if (index == 0)
				{
					points[1] += delta;
					points[points.Count - 2] += delta;
					points[points.Count - 1] = point;
				}
				else if (index == points.Count - 1)
				{
					points[0] = point;
					points[1] += delta;
					points[index - 1] += delta;
				}
				else
				{
					points[index - 1] += delta;
					points[index + 1] += delta;
				}
			}
			else
			{
				if (index > 0)
				{
					points[index - 1] += delta;
				}
				if (index + 1 < points.Count)
				{
					points[index + 1] += delta;
				}
			}
		}
		points[index] = point;
		EnforceMode(index);
	}

	public BezierControlPointMode GetControlPointMode(int index)
	{
		return modes[(index + 1) / 3];
	}

	public void SetControlPointMode(int index, BezierControlPointMode mode)
	{
		int modeIndex = (index + 1) / 3;
		modes[modeIndex] = mode;
		if (loop)
		{
			if (modeIndex == 0)
			{
				modes[modes.Count - 1] = mode;
			}
			else if (modeIndex == modes.Count - 1)
			{
				modes[0] = mode;
			}
		}
		EnforceMode(index);
	}

	/// <summary>
	/// Keeps the handle across the shared point from the one just set (index) in line with it.
	/// </summary>
	private void EnforceMode(int index)
	{
		int modeIndex = (index + 1) / 3;
		BezierControlPointMode mode = modes[modeIndex];
		if (mode == BezierControlPointMode.Free || !loop && (modeIndex == 0 || modeIndex == modes.Count - 1))
		{
			return;
		}

		int middleIndex = modeIndex * 3;
		int fixedIndex, enforcedIndex;
		if (index <= middleIndex)
		{
			fixedIndex = middleIndex - 1;
			if (fixedIndex < 0)
			{
				fixedIndex = points.Count - 2;
			}
			enforcedIndex = middleIndex + 1;
			if (enforcedIndex >= points.Count)
			{
				enforcedIndex = 1;
			}
		}
		else
		{
			fixedIndex = middleIndex + 1;
			if (fixedIndex >= points.Count)
			{
				fixedIndex = 1;
			}
			enforcedIndex = middleIndex - 1;
			if (enforcedIndex < 0)
			{
				enforcedIndex = points.Count - 2;
			}
		}

		Vector3 middle = points[middleIndex];
		Vector3 enforcedTangent = middle - points[fixedIndex];
		if (mode == BezierControlPointMode.Aligned)
		{
			enforcedTangent = enforcedTangent.normalized * Vector3.Distance(middle, points[enforcedIndex]);
		}
		points[enforcedIndex] = middle + enforcedTangent;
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

	/// <summary>Adds a curve after the last one, one unit further along x per point.</summary>
	public void AddCurve()
	{
		Vector3 point = points[points.Count - 1];
		for (int i = 0; i < 3; i++)
		{
			point.x += 1f;
			points.Add(point);
		}

		modes.Add(modes[modes.Count - 1]);
		EnforceMode(points.Count - 4);

		if (loop)
		{
			points[points.Count - 1] = points[0];
			modes[modes.Count - 1] = modes[0];
			EnforceMode(0);
		}
	}

	public override void Reset()
	{
		base.Reset();
		modes = new List<BezierControlPointMode> { BezierControlPointMode.Free, BezierControlPointMode.Free };
		loop = false;
	}
}
