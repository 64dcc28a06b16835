/*
 * On each level change, except to "StartMenu" or "PlatformInitializer", re-activates one set of
 * objects and deactivates another. It listens only while enabled.
 */
using UnityEngine;

public class EnableOnLevelChanged : MonoBehaviour {

	public GameObject[] _objectsToEnable;
	public GameObject[] _objectsToDisable;

	void OnEnable()
	{
		LevelLoader.GetInstance().LevelChanged += LevelChanged;
	}

	void OnDisable()
	{
		LevelLoader.GetInstance().LevelChanged -= LevelChanged;
	}

	void LevelChanged()
	{
		if (LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu"
			&& LevelLoader.GetInstance().CurrentLevel.levelName != "PlatformInitializer")
		{
			foreach(GameObject go in _objectsToEnable)
			{
				// Turning off first makes objects that are already active run their disable and
				// enable callbacks again.
				go.SetActive(false);
				go.SetActive(true);
			}

			foreach(GameObject go in _objectsToDisable)
			{
				go.SetActive(false);
			}
		}

	}

}
