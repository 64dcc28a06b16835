/*
 * A component holding one cubic Bézier whose four control points are stored in the object's local
 * space. Points and velocities are converted to world space through its transform, and
 * SetBezierPoint and GetBezierPoint convert single control points between the two spaces. The
 * points list needs at least four entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class BezierCurve : MonoBehaviour 
{
	public List<Vector3> points = new List<Vector3>();

    public Vector3 GetPoint(float t, bool applyTransform)
    {
        Vector3 point = GetPoint(t);

        if (applyTransform) {
            // When applyTransform is false, the point stays in local space.
            return this.transform.TransformPoint(point);
        }
        else {
            return point;
        }
    }

    protected virtual Vector3 GetPoint(float t) 
    {
        return Bezier.GetPoint(points[0], points[1], points[2], points[3], t);
    }

	public virtual Vector3 GetVelocity (float t) 
    {
        // Transforming the derivative as a point and then subtracting the world position applies
        // only rotation and scale, so the object's translation does not shift the velocity.
        return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
	}

	public virtual Vector3 GetDirection (float t) 
    {
		return GetVelocity(t).normalized;
	}

	public void SetBezierPoint (int index, Vector3 position) 
    {
		points[index] = transform.InverseTransformPoint(position);
	}

	public Vector3 GetBezierPoint (int index) 
    {
		return transform.TransformPoint(points[index]);
	}

    public virtual void Reset()
    {
        // Four points one unit apart along local x give a straight default curve.
        Vector3[] points = { new Vector3(1f, 0f, 0f),
						new Vector3(2f, 0f, 0f),
						new Vector3(3f, 0f, 0f),
						new Vector3(4f, 0f, 0f) };
        this.points = new List<Vector3>(points);
    }

    /// <summary>
    /// Always false here, and the setter ignores its value; subclasses may override it.
    /// </summary>
    public virtual bool Loop 
    {		
        get {
            return false;
        }
        set {
        }
	}
}
