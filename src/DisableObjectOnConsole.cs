/*
 * Deactivates its GameObject on any console, checking in Start and on every enable, so later
 * re-activation is undone too.
 */
using UnityEngine;

public class DisableObjectOnConsole : MonoBehaviour
{
	private void Start()
	{
		if (GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
		{
			base.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		if (GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
		{
			base.gameObject.SetActive(false);
		}
	}
}
