/*
 * After a delay, loads an empty intermediate scene and then the target level, either synchronously
 * or asynchronously. The object survives both loads and then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class DelayedLoadLevel : MonoBehaviour
{
    public float _delay;
    public string _levelName;
    public bool _asyncLoading;

    IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);

        yield return new WaitForSeconds(_delay);

        // Passing through EmptyScene first unloads the current scene before the target level
        // starts loading.
        SceneManager.LoadScene("EmptyScene");
        yield return null;

        if(_asyncLoading)
        {
            yield return SceneManager.LoadSceneAsync(_levelName);
        }
        else
        {
            SceneManager.LoadScene(_levelName);
            yield return null;
        }

        Destroy(gameObject);
    }
}
