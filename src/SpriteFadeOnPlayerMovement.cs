/*
 * Holds the inherited fade timer until the player gives directional input or presses any button.
 * The wait-then-fade sequence starts counting only from the next frame.
 */
using UnityEngine;

public class SpriteFadeOnPlayerMovement : SpriteFadeAndDestroy {

	private bool _playerMoved = false;

	protected override void LateUpdate () {
		if (_playerMoved == false)
		{
			if (GameUtil.Input.GetInputDirection(true, 0.2f) != Vector2.zero || GameUtil.AnyButtonPressed())
			{
				_playerMoved = true;
			}
		}
		else
		{
			base.LateUpdate();
		}
	}

}
