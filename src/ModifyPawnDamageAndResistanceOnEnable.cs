/*
 * While enabled, supplies per-pawn-type multipliers to the player's damage and resistance modifier
 * events. Each entry pairs a pawn type with a damage factor and a resistance factor. Both handlers
 * return 1 when no entry matches or when the damage has no source pawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModifyPawnDamageAndResistanceOnEnable : IUIperkDescription {

	[Header("Damage modifiers")]
	[SerializeField]
	private List<ModifierData> _modifiers= new List<ModifierData>();

	[System.Serializable]
	private class ModifierData {
		public PawnType _pawnType = PawnType.PAWN_ELITE;
		[Tooltip(" (1 = 100 %) use this to multiply the damage the pawn corresponding to the correct type will inflict to the player. For example, 1.25 = 25% more damage on each attack for elites.")]
		public float _pawnDamageModifier = 1;
		[Tooltip(" (1 = 100 %) use this to increase the pawn max health.")]
		public float _pawnDamageResistanceModifier =1;
	}

	void OnEnable () {
		GameUtil.PlayerPawn.ReturnDamageModifier += ApplyWeakness;
		GameUtil.PlayerPawn.ReturnDamageResistanceModifier += ApplyHealthResistance;
	}
	void OnDisable () {	
		GameUtil.PlayerPawn.ReturnDamageModifier -= ApplyWeakness;
		GameUtil.PlayerPawn.ReturnDamageResistanceModifier -= ApplyHealthResistance;
	}	

	float ApplyWeakness(DamageDefine damageDefine)
	{
		if(damageDefine.pawn != null)
		{
			foreach(ModifierData data in _modifiers)
			{		
				// The type compared is damageDefine.pawnType, and the first matching entry wins.
				// Nothing here checks who receives the damage.
				if(damageDefine.pawnType == data._pawnType)
				{
					return data._pawnDamageModifier;
				}
			}	
			return 1;
		}
		return 1;
	}
	/// <summary>
	/// When the attacker is the player, the first entry whose pawn type matches wins. A modifier of 2
	/// halves the damage, and a modifier of 0 would divide by
	/// zero.
	/// </summary>
	float ApplyHealthResistance(DamageDefine damageDefine)
	{
		if(damageDefine.pawn != null)
		{
			foreach(ModifierData data in _modifiers)
			{		
				if(damageDefine.pawn._pawnType == PawnType.PAWN_PLAYER && damageDefine.pawnType == data._pawnType)
				{
					return 1/data._pawnDamageResistanceModifier;
				}
			}	
			return 1;
		}
		return 1;
	}

	public override string GetDescriptionValue ()
	{
		// Only the first entry feeds the description, so the list needs at least one: 1.25 shows
		// 25 and 0.8 shows -20.
		return ((int)Mathf.Round((_modifiers[0]._pawnDamageModifier-1)*100)).ToString();
	}


}
