/*
 * A knockback that clears the physics manager's flying flag while it runs and sets it again when
 * it ends, whatever its earlier value.
 */
using UnityEngine;

public class StopFlightKnockbackBehaviour : KnockbackBehaviour
{
	protected override void InitiateInternal()
	{
		_manager.physicsManager._isFlying = false;
		base.InitiateInternal();
	}

	protected override void TerminateInternal()
	{
		_manager.physicsManager._isFlying = true;
		base.TerminateInternal();
	}
}
