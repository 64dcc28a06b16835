/*
 * Spawns at a random active object tagged _tagToSearchFor under _tagHolder. The interval is
 * _spawnTime plus a new random extra of up to _additionalRandomTime. Tagged objects are gathered
 * once in Start, inactive ones included, and filtered by activeInHierarchy at each spawn, so
 * objects switched on later still qualify.
 */
using System.Collections.Generic;
using UnityEngine;

public class TagSpawner : ObjectSpawner
{
    public float _spawnTime;
    public float _additionalRandomTime;
    public GameObject _tagHolder;

    public string _tagToSearchFor;

    private float _spawnTimer;


    private List<GameObject> _taggedObjects = new List<GameObject>();
    private List<GameObject> _activeChilds = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        // only search in the child, in case we work with multiple tag spawners
        if (_tagHolder != null)
        {
            // This includes _tagHolder itself as well as its inactive descendants.
            Transform[] children = _tagHolder.GetComponentsInChildren<Transform>(true);
            foreach (Transform go in children)
            {
                if (go != null && go.CompareTag(_tagToSearchFor))
                {
                    _taggedObjects.Add(go.gameObject);
                }
            }
        }

    }

    protected override void OnEnable()
    {
        // A negative start delays the first spawn: with _spawnTime 2 and a roll of 0.4, it comes
        // at 2.4 seconds.
        _spawnTimer = -Random.Range(0f, _additionalRandomTime);

        base.OnEnable();
    }

    // Update is called once per frame
    void Update()
    {
        _spawnTimer += Time.deltaTime;
        if (_spawnTimer >= _spawnTime)
        {
            _spawnTimer -= _spawnTime + Random.Range(0f, _additionalRandomTime);
            SpawnObject();
        }
    }

    protected override GameObject CreateObject()
    {
        Vector3 position = FindRandomTagInChildren(_tagHolder);

        // Vector3.zero also means no position was found, so nothing spawns and null is returned; a
        // tagged object exactly at the origin is treated the same way.
        if (position != Vector3.zero)
        {
            GameObject obj = InstantiateObject(position);

            return obj;
        }

        return null;
    }
    
    private Vector3 FindRandomTagInChildren(GameObject parent)
    {
        Vector3 position = Vector3.zero;

        if (_taggedObjects.Count > 0)
        {
            _activeChilds.Clear();
            for (int i = 0; i < _taggedObjects.Count; i++)
            {
                if (_taggedObjects[i] != null && _taggedObjects[i].activeInHierarchy)
                {
                    _activeChilds.Add(_taggedObjects[i]);
                }
            }

            if (_activeChilds.Count > 0)
                position = _activeChilds[Random.Range(0, _activeChilds.Count)].transform.position;

            _activeChilds.Clear();
        }

        return position;
    }

}
