/*
 * At start, points the spawner's SpawnerTargetModifier at each initial branch in turn, toggling
 * the spawner on and off so its enable callbacks run once per branch.
 */
using UnityEngine;
using System.Collections.Generic;

public class HookGrowingTree : MonoBehaviour {
    public List<ObjectTarget> _initialBranches = new List<ObjectTarget>();

    public GameObject _spawner;

    void Start() {
        for (int i = 0; i < _initialBranches.Count; i++) {
            SpawnerTargetModifier spawnerTargetModifier = _spawner.GetComponent<SpawnerTargetModifier>();
            spawnerTargetModifier._targetModifier = _initialBranches[i];
            _spawner.SetActive(false);
            _spawner.SetActive(true);
            _spawner.SetActive(false);
        }
    }
}
