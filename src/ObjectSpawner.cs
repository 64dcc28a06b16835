/*
 * Spawns copies of a prefab, once as a batch on enable and on each SpawnObject call, up to an
 * optional cap. Each spawned object gets a NotifyOnDone whose callback drops it from the live list
 * and, when pooling is on and it is reusable, puts it into a pool list that later spawns take
 * from. The pool list can be shared with other spawners through SetObjectPool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjectSpawner : MonoBehaviour {
	public GameObject _objectToSpawn;
	public GameObject _spawnedObjectHolder;
	public int _nbElementPerSpawn = 1;
	public int _batchSpawnOnEnable;
	public int _maxNumObject;
	public bool _poolObjects;
	public SpawnerModifier _modifier;

	public bool _addCorruption;

	protected List<NotifyOnDone> _spawnedObjects = new List<NotifyOnDone>();

	private List<GameObject> _pooledObjects = new List<GameObject>();
	
	public ActionDelegate<Action> SpawnedObject = new ActionDelegate<Action>();
	
	private Transform _poolObjectsHolder;

	protected virtual void OnEnable() {
		for (int i = 0; i < _batchSpawnOnEnable; i++) {
			SpawnObject();
		}
	}

	protected virtual void SpawnObject () {
	for (int i = 0; i < _nbElementPerSpawn; i++) {
	    // A cap of zero means unlimited; with a cap of 5 and 4 live objects, a spawn of 3 creates
	    // only one.
	    if (_maxNumObject == 0 || numSpawnedObjects < _maxNumObject) {
	        GameObject objToSpawn = CreateObject();
	        if (objToSpawn != null) {
	            if (_addCorruption) {
	                CorruptedMonster corr = objToSpawn.GetComponentInChildren<CorruptedMonster>();
	                if (corr == null) {
	                    objToSpawn.AddComponent<CorruptedMonster>();
	                }
	            }
	            if (_modifier != null) {
	                _modifier.ModifySpawnedObject(objToSpawn);
	            }
	            NotifyOnDone notifyOnDone = objToSpawn.GetComponent<NotifyOnDone>();
	            // Clears old subscribers so a pooled object reports only to this spawner.
	            notifyOnDone = SetupNotifyDoneEvent(notifyOnDone, objToSpawn);
	
	            _spawnedObjects.Add(notifyOnDone);
				
				ActionDelegateOverride.Invoke(SpawnedObject);
	
	            // An object left inactive after modification is treated as done at once and
	            // returned for reuse; Contains checks that a callback has not already removed it.
	            if (!objToSpawn.activeSelf && _spawnedObjects.Contains(notifyOnDone)) {
	                notifyOnDone.CanBeReused(false);
	            }
	        }
	    }
	}
	}

    protected virtual NotifyOnDone SetupNotifyDoneEvent(NotifyOnDone notifyOnDone, GameObject go) {
        if (notifyOnDone == null) {
            notifyOnDone = go.AddComponent<NotifyOnDone>();
        }
        notifyOnDone.OnDoneNotify.Clear();
        notifyOnDone.OnDoneNotify += ObjectDone;
        return notifyOnDone;
    }
	
	protected virtual GameObject InstantiateObject (Vector3 spawnPoint) {
        GameObject objectToSpawn;

        if (!_poolObjects || _pooledObjects.Count == 0) {
            objectToSpawn = Instantiate(_objectToSpawn, spawnPoint, Quaternion.identity) as GameObject;
        } else {
            // Takes from the end of the list; a destroyed pooled entry compares equal to null in
            // Unity, so a fresh instance replaces it.
            objectToSpawn = _pooledObjects[_pooledObjects.Count - 1];
            _pooledObjects.RemoveAt(_pooledObjects.Count - 1);
            if (objectToSpawn == null) {
                objectToSpawn = Instantiate(_objectToSpawn, spawnPoint, Quaternion.identity) as GameObject;
            } else {
                objectToSpawn.transform.position = spawnPoint;
            }
        }

        if (_spawnedObjectHolder != null) {
            objectToSpawn.transform.parent = _spawnedObjectHolder.transform;
        } else if (LevelLoader.GetInstance() != null && LevelLoader.GetInstance().CurrentLevel != null) {
            LevelLoader.GetInstance().CurrentLevel.AssignToCurrentLevel(objectToSpawn.transform);
        }

        // Pooled objects come back deactivated, so they must be turned on again.
        objectToSpawn.SetActive(true);
        return objectToSpawn;
    }

    protected virtual GameObject CreateObject () {
        return InstantiateObject(transform.position);
    }
	
    private void OnDestroy() {
        // Unsubscribes from surviving notifiers so they stop calling back into this spawner.
        foreach(NotifyOnDone remaining in _spawnedObjects) {
            remaining.OnDoneNotify -= ObjectDone;
        }
    }
    
    protected virtual void ObjectDone(GameObject doneObject, bool isReusable, bool wasDestroyed) {

        for (int i = 0; i < _spawnedObjects.Count; i++) {
            // Also drops destroyed entries; i-- makes up for the shift caused by the removal.
            if (_spawnedObjects[i] == null || _spawnedObjects[i].gameObject == doneObject) {
                _spawnedObjects.RemoveAt(i);
                i--;
            }
        }

        if (_poolObjects) {
            if (isReusable) {
                // Only reusable objects are pooled; others are simply dropped from tracking.
                _pooledObjects.Add(doneObject);
                if (_poolObjectsHolder != null) {
                    doneObject.transform.parent = _poolObjectsHolder;
                }
            }
        }

    }

    public void SetObjectPool(List<GameObject> objectPool, Transform poolHolder) {
        // The list is assigned, not copied, so spawners given the same list share one pool.
        _pooledObjects = objectPool;
        _poolObjectsHolder = poolHolder;
    }
	
	public int numSpawnedObjects {
		get {
			return _spawnedObjects.Count;
		}
	}

	public int nbElementPerSpawn {
		get {
			return _nbElementPerSpawn;
		}
		set {
			_nbElementPerSpawn = value;
		}
	}
}
