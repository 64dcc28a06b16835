/*
 * On each enable, shows the child object only when the projectile-destroying upgrade has a value
 * of at least 1.
 */
using UnityEngine;

public class MonsterProjectile : MonoBehaviour {

	public Rigidbody2D _rigidbody;

	public GameObject _enableIfPlayerCanDestroy;
	
	public void OnEnable()
	{
		_enableIfPlayerCanDestroy.SetActive( GameUtil.UpgradeManager.GetUpgradeValue( UpgradeData.UpgradeType.UPGRADE_L_DESTROY_PROJECTILES ) >= 1 );
	}
}
