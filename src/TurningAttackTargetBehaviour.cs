/*
 * An attack that flips the horizontal facing before its base termination runs.
 */
using UnityEngine;

public class TurningAttackTargetBehaviour : AttackTargetBehaviour
{
	protected override void TerminateInternal()
	{
		_lastActiveDirection.x = -_lastActiveDirection.x;
		base.TerminateInternal();
	}
}
