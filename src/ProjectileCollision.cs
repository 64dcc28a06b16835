/*
 * Makes a projectile strike once. The first counted contact, by collision or trigger, damages the
 * pawn under the touched rigidbody, then stops the parent Rigidbody2D and activates
 * _enableOnCollision. After that it ignores contacts until it is disabled, which re-arms it and
 * forgets the pawns it has hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileCollision : MonoBehaviour
{
	public BalanceDataBundle _damageData;

	public DamageType _type;

	[HideInInspector]
	[SerializeField]
	private float _damage = 10f;

	private bool _canDamage = true;

	public GameObject _enableOnCollision;

	public PawnType _pawnType;

	private List<Pawn> _damagedPawn = new List<Pawn>();

	private void OnValidate()
	{
		// In the editor, copies the hidden _damage into the balance data as its default until a
		// default is set.
		if (!_damageData.defaultValueSet)
		{
			_damageData.defaultValue = _damage;
		}
	}

	private void OnDisable()
	{
		_damagedPawn.Clear();
		_canDamage = true;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (!_canDamage)
		{
			return;
		}
		Pawn componentInChildren = (coll.rigidbody != null) ? coll.rigidbody.GetComponentInChildren<Pawn>() : null;
		// No pawn, or a pawn already hit, ends the projectile at once. If ApplyDamage returns
		// false, the projectile stays armed.
		if (componentInChildren != null && !_damagedPawn.Contains(componentInChildren))
		{
			if (componentInChildren.ApplyDamage(new DamageDefine(_type, _damageData.GetValue(), coll.contacts[0].point, null, null, _pawnType)))
			{
				_damagedPawn.Add(componentInChildren);
				HandleCollision();
			}
		}
		else
		{
			HandleCollision();
		}
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (!_canDamage)
		{
			return;
		}
		if (collider.attachedRigidbody != null)
		{
			Pawn componentInChildren = collider.attachedRigidbody.GetComponentInChildren<Pawn>();
			// A pawn reached through a trigger collider counts only when _triggersCanBeDamaged is
			// set. Otherwise, as with a missing pawn, the contact just ends the projectile.
			if (componentInChildren != null && (!collider.isTrigger || componentInChildren._triggersCanBeDamaged) && !_damagedPawn.Contains(componentInChildren))
			{
				if (componentInChildren.ApplyDamage(new DamageDefine(_type, _damageData.GetValue(), transform.position, null, null, PawnType.PAWN_MISC)))
				{
					_damagedPawn.Add(componentInChildren);
					HandleCollision();
				}
			}
			else
			{
				HandleCollision();
			}
		}
		else
		{
			HandleCollision();
		}
	}

	private void HandleCollision()
	{
		_canDamage = false;
		Rigidbody2D componentInParent = base.transform.GetComponentInParent<Rigidbody2D>();
		if (componentInParent != null)
		{
			componentInParent.velocity = Vector2.zero;
		}
		if (_enableOnCollision != null)
		{
			_enableOnCollision.SetActive(value: true);
		}
	}
}
