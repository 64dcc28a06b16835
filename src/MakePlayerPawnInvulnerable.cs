/*
 * Makes the player's pawn invulnerable while this component is enabled.
 */
using UnityEngine;

public class MakePlayerPawnInvulnerable : MonoBehaviour
{
	private void OnEnable()
	{
		GameUtil.PlayerPawn.isInvulnerable = true;
	}

	private void OnDisable()
	{
		GameUtil.PlayerPawn.isInvulnerable = false;
	}
}
