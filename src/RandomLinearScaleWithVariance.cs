/*
 * On each enable, picks a uniform scale between _minScale and _maxScale, then stretches x and y
 * independently by up to the given variance. For example, base 2 with variance 0.1 gives x in
 * 1.8..2.2, and z is left unchanged.
 */
using UnityEngine;

public class RandomLinearScaleWithVariance : MonoBehaviour
{
	public float _minScale;
	public float _maxScale;
	public float _varianceX;
	public float _varianceY;

	void OnEnable()
	{
		Vector2 scale = Vector2.one * Mathf.Lerp( _minScale, _maxScale, Random.value );
		float xVariance = 1f + Mathf.Lerp( -_varianceX, _varianceX, Random.value );
		float yVariance = 1f + Mathf.Lerp( -_varianceY, _varianceY, Random.value );

		transform.localScale = new Vector3( scale.x * xVariance, scale.y * yVariance, transform.localScale.z );
	}
}
