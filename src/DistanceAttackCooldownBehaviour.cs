/*
 * Cooldown behaviour that also needs the closest target farther than _distanceToShoot; with 5, a
 * target 4 units away blocks it.
 */
using UnityEngine;

public class DistanceAttackCooldownBehaviour : CooldownBehaviour {
	
    /* Unity Editor Members */

	public float _distanceToShoot;
    public ObjectTarget _targetToShoot;

    /* Public Methods */

	public override bool CanExecute() {
		return base.CanExecute() && IsDistanceAcceptable();
	}

    private bool IsDistanceAcceptable() {
        GameObject target = _targetToShoot.GetClosestTarget(transform, float.MaxValue);
        if(target == null)
            return false;

        // Squared lengths are compared, so no square root is taken; no target means it cannot
        // execute.
        float distance = (target.transform.position - transform.position).sqrMagnitude;
   
		return distance > _distanceToShoot * _distanceToShoot;	
    }
}
