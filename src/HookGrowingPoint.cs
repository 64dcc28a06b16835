/*
 * For each edge target, points the spawner's SpawnerTargetModifier at that target, then toggles
 * the spawner on and back off so its enable callbacks run once per edge.
 */
using UnityEngine;

public class HookGrowingPoint : MonoBehaviour {
    public ObjectTarget[] _edges;

    public GameObject _spawner;

    public void Spawn() {
        for (int i = 0; i < _edges.Length; i++) {
            SpawnerTargetModifier spawnerTargetModifier = _spawner.GetComponent<SpawnerTargetModifier>();
            spawnerTargetModifier._targetModifier = _edges[i];
            _spawner.SetActive(false);
            _spawner.SetActive(true);
            _spawner.SetActive(false);
        }
    }
}
