/*
 * On each enable, copies the horizontal and vertical flip of _sourceSprite onto _targetSprite;
 * later source changes are not followed.
 */
using UnityEngine;

public class Tk2dCopySpriteFlip : MonoBehaviour
{
	private void OnEnable()
	{
		this._targetSprite.FlipX = this._sourceSprite.FlipX;
		this._targetSprite.FlipY = this._sourceSprite.FlipY;
	}

	public tk2dSprite _sourceSprite;

	public tk2dSprite _targetSprite;
}
