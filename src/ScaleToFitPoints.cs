/*
 * Each late update, sets local X and Y scale to the world offset from A to B, so points 3 apart in
 * X give an X scale of 3; ignored axes keep their scale.
 */
using UnityEngine;

public class ScaleToFitPoints : MonoBehaviour
{
	public Transform _pointA;

	public Transform _pointB;

	public bool _ignoreX;

	public bool _ignoreY;

	private void LateUpdate()
	{
		Vector3 vector = _pointB.position - _pointA.position;
		base.transform.localScale = new Vector3((!_ignoreX) ? vector.x : base.transform.localScale.x, (!_ignoreY) ? vector.y : base.transform.localScale.y, base.transform.localScale.z);
	}
}
