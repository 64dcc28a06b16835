/*
 * While enabled, the player pawn's extra damage types include BYPASS_SHIELD; disabling removes it.
 */
using UnityEngine;

public class PlayerIgnoresShield : MonoBehaviour {
	
	void OnEnable () {
		GameUtil.PlayerPawn._extraDamageTypes.Add (DamageType.BYPASS_SHIELD);
	}
	
	void OnDisable () {
		GameUtil.PlayerPawn._extraDamageTypes.Remove (DamageType.BYPASS_SHIELD);
	}
}
