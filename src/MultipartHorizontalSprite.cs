/*
 * Lays out a row of sprite parts so their combined width matches a target length, in the editor as
 * well as in play. Fixed parts keep their width and are clipped when space runs short; extensible
 * parts share what is left. A second pass places the parts left to right from an aligned start and
 * fits the optional mask over the row, and the layout reruns when the last laid-out length differs
 * from the target.
 */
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

	public float targetLength
	{
		set
		{
			// Lays out again only when the new value differs from the length of the last layout.
			if (_lastLength != value)
			{
				_targetLength = value;
				UpdateSprites();
			}
		}
	}

	/// <summary>
	/// Editor reset: appends each child sprite as a fixed part and takes the first clipped child
	/// sprite as the mask.
	/// </summary>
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
		// Rotation is cleared during layout so bounds and positions are measured along world X,
		// and it is restored at the end.
		base.transform.rotation = Quaternion.identity;
		float length = _targetLength;
		if (_applyScaleToTargetLength)
		{
			length *= base.transform.lossyScale.x;
		}
		float remainingLength = length;
		int extensibleCount = 0;
		foreach (HorizontalSpritePart spritePart in _spriteParts)
		{
			if (!spritePart.isExtensible)
			{
				Bounds bounds = spritePart.sprite.GetBounds();
				// A fixed part's width is its scaled sprite width plus its offset gap.
				float fixedPartLength = Mathf.Abs(base.transform.lossyScale.x) * bounds.extents.x * 2f + Mathf.Abs(spritePart._offset);
				float remainingAfterPart = remainingLength - fixedPartLength;
				tk2dClippedSprite clippedSprite = spritePart.sprite as tk2dClippedSprite;
				// When space runs out, the offset gap is dropped first, then a clipped sprite is
				// cut to the remaining fraction: 1.5 left for a part 2 wide with a 0.5 gap drops
				// the gap and clips to 0.75.
				if (remainingAfterPart < 0f)
				{
					fixedPartLength -= Mathf.Min(-remainingAfterPart, Mathf.Abs(spritePart._offset));
					remainingAfterPart = remainingLength - fixedPartLength;
					if (remainingAfterPart < 0f)
					{
						if (clippedSprite != null)
						{
							clippedSprite.clipTopRight = new Vector2(remainingLength / fixedPartLength, 1f);
						}
					}
					else if (clippedSprite != null)
					{
						clippedSprite.clipTopRight = Vector2.one;
					}
				}
				else if (clippedSprite != null)
				{
					clippedSprite.clipTopRight = Vector2.one;
				}
				remainingLength -= fixedPartLength;
			}
			else
			{
				extensibleCount++;
			}
		}
		remainingLength = Mathf.Max(remainingLength, 0f);
		float currentX = base.transform.position.x;
		if (_isRightAligned)
		{
			// Right alignment starts a full length back from the pivot and centering starts half a
			// length back; the sign of the X scale reverses this for mirrored objects.
			currentX -= length * Mathf.Sign(base.transform.lossyScale.x);
		}
		else if (_isCentered)
		{
			currentX -= length * Mathf.Sign(base.transform.lossyScale.x) * 0.5f;
		}
		float startX = currentX;
		foreach (HorizontalSpritePart spritePart in _spriteParts)
		{
			Bounds bounds = spritePart.sprite.GetBounds();
			Vector3 partPosition = spritePart.sprite.transform.position;
			// A negative offset leaves a gap before the part; a positive one, added after the part
			// is placed, leaves a gap after it.
			currentX += Mathf.Abs(Mathf.Min(spritePart._offset, 0f));
			tk2dTiledSprite tiledSprite = spritePart.sprite as tk2dTiledSprite;
			if (spritePart.isExtensible)
			{
				float partWidth = bounds.extents.x * 2f;
				// Each extensible part gets an equal share of the leftover length, expressed as a
				// factor of its own width.
				float widthScale = remainingLength / (float)extensibleCount / partWidth;
				if (tiledSprite != null)
				{
					tiledSprite.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
					// Tiled dimensions count 100 units per world unit, matching the 0.01 and 0.005
					// factors used to place the sprite below.
					tiledSprite.dimensions = new Vector2(bounds.extents.x * 200f * widthScale / spritePart.sprite.transform.lossyScale.x, bounds.extents.y * 200f);
				}
				else
				{
					spritePart.sprite.transform.localScale = new Vector3(widthScale / Mathf.Abs(spritePart.sprite.transform.parent.lossyScale.x), 1f, 1f);
				}
			}
			if (tiledSprite == null)
			{
				// Puts the left edge of the sprite's bounds at the running X.
				spritePart.sprite.transform.position = new Vector3(currentX + (bounds.extents.x - bounds.center.x) * spritePart.sprite.transform.lossyScale.x, partPosition.y, partPosition.z);
				currentX += bounds.extents.x * 2f * spritePart.sprite.transform.lossyScale.x + Mathf.Max(spritePart._offset, 0f);
				continue;
			}
			spritePart.sprite.transform.position = new Vector3(currentX + tiledSprite.dimensions.x * 0.005f * spritePart.sprite.transform.lossyScale.x, partPosition.y, partPosition.z);
			currentX += tiledSprite.dimensions.x * 0.01f * spritePart.sprite.transform.lossyScale.x + Mathf.Max(spritePart._offset, 0f);
		}
		if (_spriteMask != null)
		{
			// The mask spans from after the first part's leading gap to before the last part's
			// trailing gap, scaled against its width at unit local scale.
			float maskStartX = startX + Mathf.Abs(Mathf.Min(_spriteParts[0]._offset, 0f));
			float maskEndX = currentX - Mathf.Max(_spriteParts[_spriteParts.Count - 1]._offset, 0f);
			float maskLength = maskEndX - maskStartX;
			float maskUnitWidth = _spriteMask.GetBounds().extents.x * (_spriteMask.transform.lossyScale.x / _spriteMask.transform.localScale.x) * 2f;
			Vector3 maskPosition = _spriteMask.transform.position;
			_spriteMask.transform.position = new Vector3(maskStartX, maskPosition.y, maskPosition.z);
			_spriteMask.transform.localScale = new Vector3(maskLength / maskUnitWidth, 1f, 1f);
		}
		_lastLength = length;
		base.transform.rotation = rotation;
	}
}
