/*
 * On Start, raises the player pawn's maximum and current health by _healthBonus.
 */
using UnityEngine;

public class IncreasePlayerMaxHealth : MonoBehaviour
{
    public float _healthBonus = 10;

	void Start ()
    {
        GameUtil.PlayerPawn.maxHealth += _healthBonus;
        GameUtil.PlayerPawn.health += _healthBonus;
	}
}
