/*
 * Measures distance from the player object instead of from this transform.
 */
using UnityEngine;

public class EnableIfPlayerCloseToTarget : EnableIfCloseToTarget
{
	protected override Vector2 GetTargetPosition()
	{
		return GameUtil.PlayerObject.transform.position;
	}
}
