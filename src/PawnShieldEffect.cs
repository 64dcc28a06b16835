/*
 * Plays visual effects for a PawnShield while enabled. Each ShieldDamaged raises a pooled damage
 * effect, and ShieldDestroyed shows the single _destroyFX object. Both effects are turned so that
 * their local right axis points from this transform toward the damage source.
 */
using UnityEngine;
using System.Collections.Generic;

public class PawnShieldEffect : MonoBehaviour {

	public PawnShield _pawnShield;
	public GameObject _damageFX;
	public GameObject _destroyFX;

	List<GameObject> _pooledDamageFx = new List<GameObject>();

	void OnEnable() {
		_pawnShield.ShieldDamaged += OnShieldDamaged;
		_pawnShield.ShieldDestroyed += OnShieldDestroyed;
	}

	void OnDisable() {
		_pawnShield.ShieldDamaged -= OnShieldDamaged;
		_pawnShield.ShieldDestroyed -= OnShieldDestroyed;
	}


	void OnShieldDamaged(Vector2 dmgSource) {
		if(_damageFX == null)
			return;

		GameObject damageFX;
		// When the pool is empty, a new instance is created whose NotifyOnDone component reports
		// to ObjectDone, which returns it to the pool. Otherwise the most recently returned
		// instance is reused.
		if(_pooledDamageFx.Count == 0) {
			damageFX = GameObject.Instantiate(_damageFX, transform.position, Quaternion.identity) as GameObject;
			NotifyOnDone notify = damageFX.AddComponent<NotifyOnDone>();
			notify.OnDoneNotify += ObjectDone;
		} else {
			damageFX = _pooledDamageFx[_pooledDamageFx.Count - 1];
			_pooledDamageFx.RemoveAt(_pooledDamageFx.Count - 1);
		}

		damageFX.transform.parent = transform;
		damageFX.transform.localRotation = Quaternion.FromToRotation(Vector2.right, dmgSource - (Vector2)transform.position);
		damageFX.SetActive(true);
	}

	void OnShieldDestroyed(Vector2 dmgSource) {
		if(_destroyFX != null) {
			_destroyFX.transform.localRotation = Quaternion.FromToRotation(Vector2.right, dmgSource - (Vector2)transform.position);
			_destroyFX.SetActive(true);		
		}
	}

	void ObjectDone(GameObject doneObject, bool isReusable, bool wasDestroyed) {
		_pooledDamageFx.Add(doneObject);
	}
}
