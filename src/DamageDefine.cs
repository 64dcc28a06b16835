/*
 * Bundles one hit for Pawn.ApplyDamage: DamageType flags, an amount, a 2D origin, extra per-type
 * values and the source pawn with its PawnType.
 */
using UnityEngine;

public struct DamageDefine
{
	public DamageType type;

	public float damage;

	public float[] typeValues;

	public Vector2 origin;

	public Pawn pawn;

	public PawnType pawnType;

	public DamageDefine(DamageType aType, float aDamage, Vector2 aOrigin, Pawn aPawn, PawnType aPawnType = PawnType.PAWN_MISC)
	{
		type = aType;
		damage = aDamage;
		origin = aOrigin;
		typeValues = new float[1];
		typeValues.SetValue(0f, 0);
		pawn = aPawn;
		// A non-null source pawn overrides the passed PawnType with its own _pawnType, so the
		// argument only counts for sourceless damage.
		pawnType = ((!(pawn != null)) ? aPawnType : pawn._pawnType);
	}

	public DamageDefine(DamageType aType, float aDamage, Vector2 aOrigin, float[] aTypeValues, Pawn aPawn, PawnType aOptionalPawnType = PawnType.PAWN_MISC)
	{
		type = aType;
		damage = aDamage;
		origin = aOrigin;
		// Arrays are references, so later writes to the caller's array show here, and the value
		// may be null.
		typeValues = aTypeValues;
		pawn = aPawn;
		pawnType = ((!(pawn != null)) ? aOptionalPawnType : pawn._pawnType);
	}

	public DamageDefine(DamageType aType, float aDamage, Vector2 aOrigin, float aTypeValue, Pawn aPawn, PawnType aOptionalPawnType = PawnType.PAWN_MISC)
	{
		type = aType;
		damage = aDamage;
		origin = aOrigin;
		typeValues = new float[1];
		typeValues.SetValue(aTypeValue, 0);
		pawn = aPawn;
		pawnType = ((!(pawn != null)) ? aOptionalPawnType : pawn._pawnType);
	}

	public bool IsDamageType(DamageType aType)
	{
		// True only when every bit of aType is set. With type KNOCKBACK|CRITICAL, asking for
		// CRITICAL gives true.
		return (type & aType) == aType;
	}
}
