/*
 * While enabled, scales the gun's knockback speed and horizontal-movement duration multipliers. It
 * multiplies on enable and divides by the same values on disable, so other factors stacked on
 * those fields are kept.
 */
using UnityEngine;

public class GunKnockBackModifierOnEnable : IUIperkDescription {

	[Header("Knock back modifier to apply (1.0 = normal value)")]
	[Range(0.01f, 10)]
	[Tooltip("Use this to modify the horizontal speed knockback")]
	public float _knockBackModifier = 1;

	[Header("Horizontal time modifier (1.0 = normal value)")]
	[Range(0.01f, 10)]
	[Tooltip("Use this to modify the duration of the horizontal speed application")]
	public float _horizontalTimeModifier = 1;

	void OnEnable () {
		if(_knockBackModifier != 0)
		{
			GameUtil.GunManager.playerGunKnockBackModifier *=_knockBackModifier;
			GameUtil.GunManager.gunHorizontalMovementModifier *=_horizontalTimeModifier;
		}
	}
	void OnDisable () {
		if (_knockBackModifier != 0) {
			GameUtil.GunManager.playerGunKnockBackModifier /= _knockBackModifier;
			GameUtil.GunManager.gunHorizontalMovementModifier /=_horizontalTimeModifier;
		}
	}

	public override string GetDescriptionValue ()
	{
		// Both 1.25 and 0.75 show 25, so the text carries no sign.
		return Mathf.Abs((_knockBackModifier-1)*100).ToString ();
	}
}
