/*
 * Picks the prefab for the current zone from a ZoneManager under the same Rigidbody2D, and
 * overwrites the base prefab before LateUpdate spawns it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BehaviourSpawnOnEnableByZone : BehaviourSpawnOnEnable
{
    [System.Serializable]
    public class ZoneObjectPair
    {
        public ZoneType _zone;
        public GameObject _objectToSpawn;
    }

    private ZoneManager _zoneManager;

    public List<ZoneObjectPair> _pairs = new List<ZoneObjectPair>();

    protected override void Start()
    {
        var rb = GetComponentInParent<Rigidbody2D>();
        _zoneManager = rb.GetComponentInChildren<ZoneManager>();

        base.Start();
        // The first OnEnable runs before Start, when _zoneManager is still null. Calling it again
        // here makes the initial spawn happen.
        OnEnable();
    }

    protected override void OnEnable()
    {
        if (_zoneManager != null)
        {
            var pair = _pairs.FirstOrDefault(p => p._zone == _zoneManager.GetCurrentZone());
            // With no pair for the current zone, nothing is spawned on this enable.
            if (pair != null)
            {
                _mustSpawnObject = true;
                _objectToSpawn = pair._objectToSpawn;
            }
        }
    }
}
