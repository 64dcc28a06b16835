/*
 * Deactivates its GameObject in Start on platforms that are not consoles; later enables are not
 * checked.
 */
using UnityEngine;

public class DisableObjectOnPC : MonoBehaviour
{
	private void Start()
	{
		if (!GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
		{
			base.gameObject.SetActive(false);
		}
	}
}
