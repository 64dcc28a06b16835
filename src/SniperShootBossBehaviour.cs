/*
 * Adds an executeShoot flag, true by default, to the sniper shot; termination is unchanged.
 */
using UnityEngine;

public class SniperShootBossBehaviour : SniperShootBehaviour
{
	private bool _executeShoot = true;
	public bool executeShoot {get{return _executeShoot;} set{_executeShoot = value;}}

	protected override void TerminateInternal()
	{
		base.TerminateInternal();
	}
}
