/*
 * After the base Start runs, copies _sprite's color to each non-null sprite in _additionalSprites
 * and calls UpdateRootBaseColor on it.
 */
using UnityEngine;

public class Tk2dMultipleRandomSpriteColor : Tk2dRandomSpriteColor
{
	protected override void Start()
	{
		base.Start();
		foreach (tk2dBaseSprite sprite in this._additionalSprites)
		{
			if (sprite != null && this._sprite != null)
			{
				sprite.color = this._sprite.color;
				sprite.UpdateRootBaseColor();
			}
		}
	}

	public tk2dBaseSprite[] _additionalSprites;
}
