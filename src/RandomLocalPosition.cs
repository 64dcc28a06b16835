/*
 * At start, picks local X and Y independently between the given minimums and maximums, with Z set
 * to zero.
 */
using UnityEngine;

public class RandomLocalPosition : MonoBehaviour
{
	public Vector2 _minValue;

	public Vector2 _maxValue;

	private void Start()
	{
		base.transform.localPosition = new Vector3(Mathf.Lerp(_minValue.x, _maxValue.x, Random.value), Mathf.Lerp(_minValue.y, _maxValue.y, Random.value), 0f);
	}
}
