/*
 * Randomizes the object's scale within _minScale.._maxScale and the child sprite's horizontal
 * flip. This happens once at Start and, with _resetEachEnable set, on every later enable.
 */
using UnityEngine;

public class RandomSpriteFlipAndScale : MonoBehaviour
{
	public bool _keepAspectRatio;
	public bool _preserveScaleSign;
	public bool _resetEachEnable = true;
	public bool _randomFlip = true;
	public bool _randomScale = true;
	public Vector2 _minScale = Vector2.one;
	public Vector2 _maxScale = Vector2.one;

	bool _isStarted;

	void OnEnable()
	{
		// OnEnable runs before Start, so _isStarted keeps the first activation from randomizing
		// twice.
		if (_isStarted && _resetEachEnable)
		{
			ChangeSprite();
		}
	}

	void Start()
	{
		_isStarted = true;
		ChangeSprite();
	}

	void ChangeSprite()
	{
		tk2dSprite spr = GetComponentInChildren<tk2dSprite>();

		if (_randomScale)
		{
			float xScale = Mathf.Lerp(_minScale.x, _maxScale.x, Random.value);
			float yScale = _keepAspectRatio ? xScale : Mathf.Lerp(_minScale.y, _maxScale.y, Random.value);

			if (_preserveScaleSign)
			{
				// Keeps a mirrored axis mirrored: with a current x scale of -1, a new 1.5 becomes
				// -1.5.
				xScale *= Mathf.Sign(transform.localScale.x);
				yScale *= Mathf.Sign(transform.localScale.y);
			}

			transform.localScale = new Vector3(xScale, yScale, 1);
		}

		if (_randomFlip && spr != null)
		{
			spr.FlipX = Random.value >= 0.5;
		}
	}
}
