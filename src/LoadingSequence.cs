/*
 * After _loadDelay seconds, restarts the current level when _nextLevel is the literal "Restart"
 * and otherwise clean-loads the named level. It then saves and deactivates itself, so enabling it
 * again schedules another load.
 */
using UnityEngine;

public class LoadingSequence : MonoBehaviour
{
	public float _loadDelay;

	public string _nextLevel = "Restart";

	private void OnEnable()
	{
		Invoke("LoadLevel", _loadDelay);
	}

	private void LoadLevel()
	{
		if (_nextLevel == "Restart")
		{
			LevelLoader.GetInstance().RestartLevel();
		}
		else
		{
			LevelLoader.GetInstance().CleanLoadLevel(_nextLevel);
		}

		SaveManager.GetInstance().SaveAllGameFiles(false);
		gameObject.SetActive(false);
	}
}
