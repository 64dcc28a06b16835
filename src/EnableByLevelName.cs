/*
 * Activates only the objects paired with the loaded level's name, and shows a default object when
 * none match. The check runs on enable and again on each level-changed event while this component
 * stays enabled.
 */
using UnityEngine;
using System;

public class EnableByLevelName : MonoBehaviour {

	[Serializable]
	public class LevelNameObjectPair
	{
		public string levelName;
		public GameObject gameObject;
	}

	public LevelNameObjectPair[] _levelObjects;
	public GameObject _defaultObject;
	public bool _checkOnLevelChange;

	void OnEnable()
	{
		LevelLoader.GetInstance().LevelChanged += ToggleObjects;
		ToggleObjects();
	}

	void OnDisable()
	{
		LevelLoader.GetInstance().LevelChanged -= ToggleObjects;
	}

	private void ToggleObjects()
	{
		bool activatedAny = false;

		if (LevelLoader.GetInstance().CurrentLevel != null)
		{
			foreach(LevelNameObjectPair pair in _levelObjects)
			{
				bool matchesName = pair.levelName == LevelLoader.GetInstance().CurrentLevel.levelName;
				// Every pair whose name matches is activated, so names may repeat, and one match
				// is enough to hide the default.
				activatedAny |= matchesName;
				if (pair.gameObject != null) 
				{
					pair.gameObject.SetActive(matchesName);
				}
			}
		}

		if (_defaultObject != null)
		{
			// With no level loaded nothing matches, so the default is shown.
			_defaultObject.SetActive(!activatedAny);
		}
	}
}
