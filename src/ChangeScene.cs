/*
 * On each enable, waits _loadDelay seconds, then loads the scene named _levelToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScene : MonoBehaviour
{
	public string _levelToLoad;
	public float _loadDelay;
	
	void OnEnable()
	{
		Invoke("StartLevelLoad", _loadDelay);
	}
	
	void StartLevelLoad()
	{
		SceneManager.LoadScene(_levelToLoad);
	}
}
