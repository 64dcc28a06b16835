/*
 * Keeps the assigned pawn invulnerable while enabled and, when _alsoIncludeShield is set, also
 * adds a standard-damage immunity that is removed on disable.
 */
using UnityEngine;

public class MakePawnInvulnerable : MonoBehaviour
{
	public Pawn _pawn;
	public bool _alsoIncludeShield;

	private void OnEnable()
	{
		this._pawn.isInvulnerable = true;
		if(this._alsoIncludeShield)
		{
			this._pawn._damageImmunities.Add(DamageType.STANDARD);
		}
	}

	private void OnDisable()
	{
		this._pawn.isInvulnerable = false;
		if(this._alsoIncludeShield)
		{
			this._pawn._damageImmunities.Remove(DamageType.STANDARD);
		}
	}
}
