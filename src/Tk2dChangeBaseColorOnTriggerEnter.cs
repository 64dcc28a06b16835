/*
 * Tints the sprite under any non-trigger collider with a rigidbody that enters this 2D trigger,
 * adding _newBaseColor to its base colors, and removes the tint when it leaves. _affectedSprites
 * records which sprites carry the tint, so each gets it once and OnDisable can strip it from all
 * of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tk2dChangeBaseColorOnTriggerEnter : MonoBehaviour
{
	private void OnDisable()
	{
		foreach (tk2dSprite sprite in this._affectedSprites)
		{
			// A sprite may be destroyed while still inside the trigger, so null entries are
			// skipped before the list is cleared.
			if (sprite != null)
			{
				sprite.RemoveBaseColor(this._newBaseColor);
			}
		}
		this._affectedSprites.Clear();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.isTrigger && other.attachedRigidbody != null)
		{
			tk2dSprite sprite = other.attachedRigidbody.GetComponentInChildren<tk2dSprite>();
			// The Contains check stops a second collider on the same rigidbody from adding the
			// color twice.
			if (sprite != null && !this._affectedSprites.Contains(sprite))
			{
				sprite.AddBaseColor(this._newBaseColor);
				this._affectedSprites.Add(sprite);
			}
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (!other.isTrigger && other.attachedRigidbody != null)
		{
			tk2dSprite sprite = other.attachedRigidbody.GetComponentInChildren<tk2dSprite>();
			if (sprite != null && this._affectedSprites.Contains(sprite))
			{
				sprite.RemoveBaseColor(this._newBaseColor);
				this._affectedSprites.Remove(sprite);
			}
		}
	}

	public Color _newBaseColor = Color.white;

	private List<tk2dSprite> _affectedSprites = new List<tk2dSprite>();
}
