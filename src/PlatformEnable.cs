/*
 * On enable, checks whether GameUtil.IsConsole matches any listed console type, then activates one
 * object group and deactivates the other to suit; an empty platform list counts as no match.
 */
using UnityEngine;

public class PlatformEnable : MonoBehaviour
{
	public ConsoleType[] _platforms;

	public GameObject[] _objectsToEnable;

	public GameObject[] _objectsToDisable;

	private void OnEnable()
	{
		bool flag = false;
		ConsoleType[] platforms = _platforms;
		foreach (ConsoleType type in platforms)
		{
			if (GameUtil.IsConsole(type))
			{
				flag = true;
				break;
			}
		}
		GameObject[] objectsToEnable = _objectsToEnable;
		foreach (GameObject gameObject in objectsToEnable)
		{
			gameObject.SetActive(flag);
		}
		objectsToEnable = _objectsToDisable;
		foreach (GameObject gameObject2 in objectsToEnable)
		{
			gameObject2.SetActive(!flag);
		}
	}
}
