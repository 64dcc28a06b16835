/*
 * Activates every listed object once, when this component first starts.
 */
using UnityEngine;

public class EnableOnSceneStart : MonoBehaviour {

	public bool _enableInEditor;

	public GameObject[] _objectsToEnable;

	void Start() 
	{
		foreach(GameObject go in _objectsToEnable)
		{
			go.SetActive(true);
		}
	}

}
