/*
 * Once at start, sets local scale to random values between _minScale and _maxScale. The scale is
 * optionally mirrored on x and/or y with even odds, and the z scale is 1.
 */
using UnityEngine;

public class StartWithRandomFlipAndScale : MonoBehaviour {

	public bool _useSingleScaleValue;
	public bool _randomFlipX;
	public bool _randomFlipY;

	public Vector2 _minScale = Vector2.one;
	public Vector2 _maxScale = Vector2.one;

	void Start () {

		// -1 mirrors the axis; a Random.value above 0.5 keeps it.
		var flipx = _randomFlipX ? (Random.value > 0.5f ? 1f : -1f) : 1;
		var flipy = _randomFlipY ? (Random.value > 0.5f ? 1f : -1f) : 1;

		if (_useSingleScaleValue)
		{
			// Only the x bounds are used; for example, 0.8 to 1.2 with a value of 0.25 gives 0.9
			// on both axes.
			var scale = Mathf.Lerp(_minScale.x, _maxScale.x, Random.value);
			transform.localScale = new Vector3(scale * flipx, scale * flipy, 1);
		}
		else
		{
			transform.localScale = new Vector3(Mathf.Lerp(_minScale.x, _maxScale.x, Random.value) * flipx, Mathf.Lerp(_minScale.y, _maxScale.y, Random.value) * flipy, 1);
		}
	}
}
