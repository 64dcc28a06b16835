/*
 * Spawns an unrotated copy of a prefab at this position right away, then every 1/_spawnRate
 * seconds, so 0.2 gives one every 5 seconds.
 */
using UnityEngine;

public class SimpleObjectSpawner : MonoBehaviour {

	public GameObject _objectToSpawn;
	public float _spawnRate = 0.2f;
	
	// Use this for initialization
	void Start () {
		InvokeRepeating("SpawnObject", 0.0f, 1.0f / _spawnRate);
	}
	
	private void SpawnObject() {
		Instantiate(_objectToSpawn, transform.position, Quaternion.identity);
	}
}
