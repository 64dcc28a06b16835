/*
 * Starts an additive async load of _levelToLoad in Start, bypassing the LevelLoader, and polls it
 * every 0.1 seconds in a coroutine. Once the operation reports done, each object in
 * _enableWhenDone is activated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelAsync : MonoBehaviour
{
	public string _levelToLoad;
	public GameObject[] _enableWhenDone;

	WaitForSeconds _wait = new WaitForSeconds(0.1f);

	private AsyncOperation _loading;

	void Start()
	{
		_loading = SceneManager.LoadSceneAsync(_levelToLoad, LoadSceneMode.Additive);

		StartCoroutine(CheckLoadingStatus());
	}

	private IEnumerator CheckLoadingStatus()
	{
		while (!_loading.isDone)
		{
			yield return _wait;
		}

		foreach (GameObject go in _enableWhenDone)
		{
			go.SetActive(true);
		}
	}
}
