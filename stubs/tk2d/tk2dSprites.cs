// Stand-in for the tk2d 2D sprite package (sprite kinds); not the package's code.
using UnityEngine;

/// <summary>A plain sprite.</summary>
public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>
/// A sprite showing only part of itself: the rectangle from clipBottomLeft to clipTopRight, in
/// fractions (0..1) of the untrimmed sprite.
/// </summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField]
	private Vector2 _clipBottomLeft = new Vector2(0f, 0f);

	[SerializeField]
	private Vector2 _clipTopRight = new Vector2(1f, 1f);

	public Vector2 clipBottomLeft
	{
		get { return _clipBottomLeft; }
		set { _clipBottomLeft = value; }
	}

	public Vector2 clipTopRight
	{
		get { return _clipTopRight; }
		set { _clipTopRight = value; }
	}

	/// <summary>The clip as a rectangle: position is clipBottomLeft, size reaches clipTopRight.</summary>
	public Rect ClipRect
	{
		get { return new Rect(_clipBottomLeft.x, _clipBottomLeft.y, _clipTopRight.x - _clipBottomLeft.x, _clipTopRight.y - _clipBottomLeft.y); }
		set
		{
			_clipBottomLeft = new Vector2(value.x, value.y);
			_clipTopRight = new Vector2(value.x + value.width, value.y + value.height);
		}
	}

	/// <summary>Local bounds of the part shown (the clip rectangle of the untrimmed sprite, within its trimmed bounds).</summary>
	public override Bounds GetBounds()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		if (def == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Bounds untrimmed = def.GetUntrimmedBounds();
		Bounds trimmed = def.GetBounds();
		Vector3 umin = untrimmed.min;
		Vector3 usize = untrimmed.size;
		float x0 = Mathf.Max(umin.x + usize.x * Mathf.Clamp01(_clipBottomLeft.x), trimmed.min.x);
		float y0 = Mathf.Max(umin.y + usize.y * Mathf.Clamp01(_clipBottomLeft.y), trimmed.min.y);
		float x1 = Mathf.Min(umin.x + usize.x * Mathf.Clamp01(_clipTopRight.x), trimmed.max.x);
		float y1 = Mathf.Min(umin.y + usize.y * Mathf.Clamp01(_clipTopRight.y), trimmed.max.y);
		x1 = Mathf.Max(x0, x1);
		y1 = Mathf.Max(y0, y1);
		Bounds clipped = new Bounds(new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, trimmed.center.z), new Vector3(x1 - x0, y1 - y0, trimmed.size.z));
		return ApplyScale(clipped);
	}
}

/// <summary>
/// A sprite repeated over an area of the given dimensions (in texels of its definition), placed
/// around the object by its anchor.
/// </summary>
public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField]
	private Vector2 _dimensions = new Vector2(50f, 50f);

	[SerializeField]
	private Anchor _anchor = Anchor.LowerLeft;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}

	public Anchor anchor
	{
		set { _anchor = value; }
	}

	public override Bounds GetBounds()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		Vector2 texel = def == null ? new Vector2(0.01f, 0.01f) : def.texelSize;
		float w = _dimensions.x * texel.x;
		float h = _dimensions.y * texel.y;
		int column = (int)_anchor % 3;
		int row = (int)_anchor / 3;
		// Left/lower anchors put the area to the right of/above the object, and so on.
		float cx = column == 0 ? w * 0.5f : (column == 1 ? 0f : -w * 0.5f);
		float cy = row == 0 ? h * 0.5f : (row == 1 ? 0f : -h * 0.5f);
		return ApplyScale(new Bounds(new Vector3(cx, cy, 0f), new Vector3(w, h, 0f)));
	}

	public override Bounds GetUntrimmedBounds()
	{
		return GetBounds();
	}
}
