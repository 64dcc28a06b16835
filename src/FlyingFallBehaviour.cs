/*
 * A fall that can pass through walls. Starting against a wall disables the body collider and sets
 * flying; once flying off a wall, both are restored before the base fall logic runs.
 */
using UnityEngine;

public class FlyingFallBehaviour : FallBehaviour
{
	protected override void ExecuteInternal ()
	{
		if (_manager.physicsManager._isFlying && !_manager.physicsManager.isTouchingWall)
		{
			ToggleGoThroughWall(false);
		}

		base.ExecuteInternal ();
	}

	protected override void InitiateInternal ()
	{
		if (_manager.physicsManager.isTouchingWall)
		{
			ToggleGoThroughWall(true);
		}
		else
		{
			ToggleGoThroughWall(false);
		}

		base.InitiateInternal ();
	}

	protected override void TerminateInternal ()
	{
		if (_manager.physicsManager._isFlying)
		{
			ToggleGoThroughWall(false);
		}

		base.TerminateInternal();
	}

	private void ToggleGoThroughWall(bool canGo)
	{
		_manager.physicsManager._bodyCollider.enabled = !canGo;
		// The collider state and the flying flag always change together in opposite senses.
		_manager.physicsManager._isFlying = canGo;
	}
}
