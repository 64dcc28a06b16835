using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class MultipartHorizontalSprite : MonoBehaviour
{
	[Serializable]
	public class HorizontalSpritePart
	{
		public bool isExtensible;

		public tk2dBaseSprite sprite;

		public float _offset;
	}

	public List<HorizontalSpritePart> _spriteParts = new List<HorizontalSpritePart>();

	public tk2dClippedSprite _spriteMask;

	public bool _isRightAligned;

	public bool _isCentered;

	public float _targetLength = 4f;

	private float _lastLength;

	public bool _applyScaleToTargetLength;

	/// <summary>
	/// Assigning an unchanged length is ignored, which avoids a relayout every frame.
	/// </summary>
	public float targetLength
	{
		set
		{
			if (_lastLength != value)
			{
				_targetLength = value;
				UpdateSprites();
			}
		}
	}

	private void Reset()
	{
		tk2dBaseSprite[] componentsInChildren = GetComponentsInChildren<tk2dBaseSprite>();
		foreach (tk2dBaseSprite tk2dBaseSprite in componentsInChildren)
		{
			HorizontalSpritePart horizontalSpritePart = new HorizontalSpritePart();
			horizontalSpritePart.sprite = tk2dBaseSprite;
			horizontalSpritePart.isExtensible = false;
			_spriteParts.Add(horizontalSpritePart);
		}
		_spriteMask = GetComponentInChildren<tk2dClippedSprite>();
	}

	private void Start()
	{
		UpdateSprites();
	}

	private void Update()
	{
		if (_lastLength != _targetLength)
		{
			UpdateSprites();
		}
	}

	private void UpdateSprites()
	{
		Quaternion rotation = base.transform.rotation;
		// Layout is computed unrotated so bounds and x positions line up, and the rotation is
		// restored at the end.
		base.transform.rotation = Quaternion.identity;
		float num = _targetLength;
		if (_applyScaleToTargetLength)
		{
			num *= base.transform.lossyScale.x;
		}
		float num2 = num;
		int num3 = 0;
		foreach (HorizontalSpritePart spritePart in _spriteParts)
		{
			if (!spritePart.isExtensible)
			{
				Bounds bounds = spritePart.sprite.GetBounds();
				// A fixed part uses its scaled width plus the size of its offset.
				float num4 = Mathf.Abs(base.transform.lossyScale.x) * bounds.extents.x * 2f + Mathf.Abs(spritePart._offset);
				float num5 = num2 - num4;
				tk2dClippedSprite tk2dClippedSprite2 = spritePart.sprite as tk2dClippedSprite;
				// When a fixed part does not fit, it is clipped horizontally to the fraction that
				// does, for example 1.5 of 3 units left gives a clip of 0.5.
				if (num5 < 0f)
				{
					num4 -= Mathf.Min(-num5, Mathf.Abs(spritePart._offset));
					num5 = num2 - num4;
					if (num5 < 0f)
					{
						if (tk2dClippedSprite2 != null)
						{
							tk2dClippedSprite2.clipTopRight = new Vector2(num2 / num4, 1f);
						}
					}
					else if (tk2dClippedSprite2 != null)
					{
						tk2dClippedSprite2.clipTopRight = Vector2.one;
					}
				}
				else if (tk2dClippedSprite2 != null)
				{
					tk2dClippedSprite2.clipTopRight = Vector2.one;
				}
				num2 -= num4;
			}
			else
			{
				num3++;
			}
		}
		// Extensible parts never get negative space once fixed parts overflow.
		num2 = Mathf.Max(num2, 0f);
		float num6 = base.transform.position.x;
		if (_isRightAligned)
		{
			// Right alignment and centering shift the start left by the full or half length,
			// mirrored when the x scale is negative.
			num6 -= num * Mathf.Sign(base.transform.lossyScale.x);
		}
		else if (_isCentered)
		{
			num6 -= num * Mathf.Sign(base.transform.lossyScale.x) * 0.5f;
		}
		float num7 = num6;
		foreach (HorizontalSpritePart spritePart2 in _spriteParts)
		{
			Bounds bounds2 = spritePart2.sprite.GetBounds();
			Vector3 position = spritePart2.sprite.transform.position;
			// A negative offset is a gap before the part and a positive one a gap after it.
			num6 += Mathf.Abs(Mathf.Min(spritePart2._offset, 0f));
			tk2dTiledSprite tk2dTiledSprite2 = spritePart2.sprite as tk2dTiledSprite;
			if (spritePart2.isExtensible)
			{
				float num8 = bounds2.extents.x * 2f;
				// Each extensible part gets an equal share of the remaining length, as a multiple
				// of its own width. With 6 units left, 2 parts and 1-unit width, each is 3 times
				// wider.
				float num9 = num2 / (float)num3 / num8;
				if (tk2dTiledSprite2 != null)
				{
					tk2dTiledSprite2.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
					// The 200 factor turns world half-extents into tiled-sprite dimensions;
					// positioning uses 0.01 per dimension unit to turn them back.
					tk2dTiledSprite2.dimensions = new Vector2(bounds2.extents.x * 200f * num9 / spritePart2.sprite.transform.lossyScale.x, bounds2.extents.y * 200f);
				}
				else
				{
					spritePart2.sprite.transform.localScale = new Vector3(num9 / Mathf.Abs(spritePart2.sprite.transform.parent.lossyScale.x), 1f, 1f);
				}
			}
			if (tk2dTiledSprite2 == null)
			{
				spritePart2.sprite.transform.position = new Vector3(num6 + (bounds2.extents.x - bounds2.center.x) * spritePart2.sprite.transform.lossyScale.x, position.y, position.z);
				num6 += bounds2.extents.x * 2f * spritePart2.sprite.transform.lossyScale.x + Mathf.Max(spritePart2._offset, 0f);
				continue;
			}
			spritePart2.sprite.transform.position = new Vector3(num6 + tk2dTiledSprite2.dimensions.x * 0.005f * spritePart2.sprite.transform.lossyScale.x, position.y, position.z);
			num6 += tk2dTiledSprite2.dimensions.x * 0.01f * spritePart2.sprite.transform.lossyScale.x + Mathf.Max(spritePart2._offset, 0f);
		}
		if (_spriteMask != null)
		{
			// The mask spans from the first part's leading gap to the last part's trailing gap,
			// and is scaled to that length in local units.
			float num10 = num7 + Mathf.Abs(Mathf.Min(_spriteParts[0]._offset, 0f));
			float num11 = num6 - Mathf.Max(_spriteParts[_spriteParts.Count - 1]._offset, 0f);
			float num12 = num11 - num10;
			float num13 = _spriteMask.GetBounds().extents.x * (_spriteMask.transform.lossyScale.x / _spriteMask.transform.localScale.x) * 2f;
			Vector3 position2 = _spriteMask.transform.position;
			_spriteMask.transform.position = new Vector3(num10, position2.y, position2.z);
			_spriteMask.transform.localScale = new Vector3(num12 / num13, 1f, 1f);
		}
		// Records the length that was laid out so Update and the setter can skip redundant
		// relayouts.
		_lastLength = num;
		base.transform.rotation = rotation;
	}
}
