/*
 * After _loadDelay seconds, starts a clean load of _levelToLoad through the LevelLoader; player
 * input stays disabled from enable until this object is disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour
{
	public string _levelToLoad;
	public float _loadDelay;

	private void OnEnable()
	{
		Invoke("StartLevelLoad", _loadDelay);
		GameUtil.Input.enabled = false;
	}

	private void OnDisable()
	{
		GameUtil.Input.enabled = true;
	}

	private void StartLevelLoad()
	{
		LevelLoader.GetInstance().CleanLoadLevel(_levelToLoad); 
	}
}
