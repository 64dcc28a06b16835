/*
 * Destroys its GameObject during Awake when GameUtil.IsConsole matches the configured
 * _consoleType.
 */
using UnityEngine;

public class DestroyOnConsole : MonoBehaviour
{
	public ConsoleType _consoleType;

	private void Awake()
	{
		if (GameUtil.IsConsole(_consoleType))
		{
			Object.Destroy(base.gameObject);
		}
	}
}
