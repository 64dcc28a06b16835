/*
 * Each enable adds _nbHealItem to the shared healing manager's heal-item count.
 */
using UnityEngine;

public class AddPlayerHealItemOnEnable : MonoBehaviour
{
	[SerializeField] [Header("Base health restored (modified by upgrade manager)")] private int _nbHealItem = 1;

	private void OnEnable()
	{
		GameUtil.HealingManager.nbHealItem += _nbHealItem;
	}
}
