/*
 * Clips every tk2dClippedSprite under this object to the box of _cutoffBoundsCollider, recomputed
 * in each LateUpdate. For each sprite, it moves the untrimmed bounds into world space and measures
 * how far their corners overshoot the collider's corners. It then turns that overshoot into the
 * fractions written to clipTopRight and clipBottomLeft.
 */
using UnityEngine;

public class Tk2dClipSprites : MonoBehaviour
{
	private void LateUpdate()
	{
		this._sprites = base.GetComponentsInChildren<tk2dClippedSprite>();
		foreach (tk2dClippedSprite sprite in this._sprites)
		{
			Bounds untrimmedBounds = sprite.GetUntrimmedBounds();
			untrimmedBounds.center = sprite.transform.TransformPoint(untrimmedBounds.center);
			// Only the x and y extents are scaled by lossyScale, because the clip values are
			// two-dimensional.
			untrimmedBounds.extents = new Vector3(untrimmedBounds.extents.x * sprite.transform.lossyScale.x, untrimmedBounds.extents.y * sprite.transform.lossyScale.y, untrimmedBounds.extents.z);
			Vector2 topRightOverflow = untrimmedBounds.center + untrimmedBounds.extents - (this._cutoffBoundsCollider.bounds.center + this._cutoffBoundsCollider.bounds.extents);
			Vector2 bottomLeftOverflow = untrimmedBounds.center - untrimmedBounds.extents - (this._cutoffBoundsCollider.bounds.center - this._cutoffBoundsCollider.bounds.extents);
			// Only overshoot outside the box counts; a corner inside the box contributes zero.
			topRightOverflow = Vector2.Max(Vector2.zero, topRightOverflow);
			bottomLeftOverflow = Vector2.Min(Vector2.zero, bottomLeftOverflow);
			// Overflow divided by an extent is a fraction of the half-size, so halving it gives a
			// fraction of the full size. For example, a sprite 2 wide (extent 1) that overshoots
			// the right edge by 0.5 gives 0.25, and clipTopRight.x becomes 0.75.
			Vector2 clipTopRight = new Vector2(topRightOverflow.x / untrimmedBounds.extents.x, topRightOverflow.y / untrimmedBounds.extents.y) * 0.5f;
			Vector2 clipBottomLeft = new Vector2(Mathf.Abs(bottomLeftOverflow.x / untrimmedBounds.extents.x), Mathf.Abs(bottomLeftOverflow.y / untrimmedBounds.extents.y)) * 0.5f;
			sprite.clipTopRight = Vector2.one - clipTopRight;
			sprite.clipBottomLeft = clipBottomLeft;
		}
	}

	public BoxCollider2D _cutoffBoundsCollider;

	private tk2dClippedSprite[] _sprites;
}
