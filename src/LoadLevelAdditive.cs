/*
 * After _loadDelay seconds, loads _levelToLoad additively with the non-async SceneManager call,
 * bypassing the LevelLoader; player input is disabled from enable until then.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelAdditive : MonoBehaviour
{
	public string _levelToLoad;
	public float _loadDelay;

	private void OnEnable()
	{
		Invoke("StartLevelLoad", _loadDelay);
		GameUtil.Input.enabled = false;
	}

	private void StartLevelLoad()
	{
		SceneManager.LoadScene(_levelToLoad, LoadSceneMode.Additive);
		GameUtil.Input.enabled = true;
	}
}
