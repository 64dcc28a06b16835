/*
 * On Awake, instantiates each prefab in _managers and marks every copy to survive scene loads.
 */
using UnityEngine;

public class PersistentObjectSpawnManagers : MonoBehaviour
{
	public GameObject[] _managers;

	private void Awake()
	{
		foreach (GameObject go in _managers)
		{
			GameObject spawned = Instantiate(go);
			DontDestroyOnLoad(spawned);
		}
	}
}
