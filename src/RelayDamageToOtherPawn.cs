/*
 * Watches the target's Pawn, which starts at full health. Each loss it takes is applied to
 * _otherPawn as well. While _otherPawn is invulnerable, the loss is instead undone on the watched
 * pawn, and that positive change is ignored when it fires again.
 */
using UnityEngine;

public class RelayDamageToOtherPawn : MonoBehaviour
{
	public ObjectTarget _target;
	public Pawn _otherPawn;
	Pawn _pawn;

	void Start()
	{
		if (_target != null)
		{
			_pawn = _target.GetTarget().GetComponentInChildren<Pawn>();

			if (_pawn != null)
			{
				_pawn.health = _pawn.maxHealth;
				_pawn.ValueChanged += HealthChanged;
			}
		}
	}

	void OnDestroy()
	{
		if (_pawn != null)
		{
			_pawn.ValueChanged -= HealthChanged;
		}
	}

	void HealthChanged(float healthChange, float newHealth)
	{
		if (healthChange < 0)
		{
			if (_otherPawn.isInvulnerable)
			{
				_pawn.health -= healthChange;
			}
			else
			{
				_otherPawn.health += healthChange;
			}
		}
	}
}
