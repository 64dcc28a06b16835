/*
 * Switches objects by zone. Each listed collider relays its trigger events to this component.
 * Entering a zone activates that zone's paired objects and hides the default object. Leaving a
 * zone deactivates them and shows the default again only once no paired object is still active.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ZoneObjectManager : BaseOnCollide 
{
    [System.Serializable]
    public class ColliderObjectPair
    {
        public Collider2D collider;
        public GameObject gameObject;
    }

    public GameObject _defaultObject;
    public List<ColliderObjectPair> _zoneObjectPairs = new List<ColliderObjectPair>();

    void Awake() 
    {
        foreach (ColliderObjectPair pair in _zoneObjectPairs)
        {
            // Each zone collider gets a relay aimed at this object, and the overrides below match
            // the self collider against the pairs.
            var relay = pair.collider.gameObject.AddComponent<RelayTriggerToBaseOnCollide>();
            relay.relayTarget = this.gameObject;
        }    
    }

    protected override void InternalRelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
    {
        _zoneObjectPairs.FindAll(p => p.collider == self).ForEach(p => p.gameObject.SetActive(true));
        _defaultObject.SetActive(false);
    }

    protected override void InternalRelayedOnTriggerExit2D(Collider2D other, Collider2D self)
    {
        _zoneObjectPairs.FindAll(p => p.collider == self).ForEach(p => p.gameObject.SetActive(false));
        // Checking every pair keeps the default hidden while another zone's objects remain active.
        if (!_zoneObjectPairs.Any(p => p.gameObject.activeSelf)) {
            _defaultObject.SetActive(true);
        }
    }
}
