/*
 * Attack behaviour allowed only while the physics manager reports not flying.
 */
using UnityEngine;

public class GroundAttackTargetBehaviour : AttackTargetBehaviour {
	
	/* Public Methods */
	
	public override bool CanExecute() {
		return !_manager.physicsManager._isFlying && base.CanExecute();
	}
}
