/*
 * Keeps a stack of the zone types this object is in and shows only the objects paired with the
 * most recent one. Entering pushes a type on top, or at the bottom for a default level zone so any
 * other zone overrides it. Exiting removes the last entry of that type. Every change reapplies all
 * pairs, while enabling clears the stack without reapplying.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneManager : MonoBehaviour {

    private List<ZoneType> _zonesEntered =
        new List<ZoneType>();

    public List<ZoneObjectPair> _zoneObjectPairs =
        new List<ZoneObjectPair>();

    void OnEnable()
    {
        _zonesEntered.Clear();
    }

    public void EnteredZone(ZoneType zoneType, bool _isDefaultZoneType)
    {
        if (_isDefaultZoneType)
        {
            _zonesEntered.Insert(0, zoneType);
        }
        else
        {
            _zonesEntered.Add(zoneType);
        }
        UpdateZoneType();
    }

    public void ExitZone(ZoneType zoneType)
    {
        // Removing the last occurrence keeps earlier duplicate entries in order, and an unknown
        // type still causes a refresh.
        int index = _zonesEntered.FindLastIndex((p => p == zoneType));
        if (index >= 0)
        {
            _zonesEntered.RemoveAt(index);
        }
        UpdateZoneType();
    }

    private void UpdateZoneType()
    {
        foreach(ZoneObjectPair pair in _zoneObjectPairs)
        {
            // With an empty stack every paired object is turned off.
            if (_zonesEntered.Count > 0 &&
                pair.zoneType == _zonesEntered[_zonesEntered.Count-1])
            {
                pair.gameObject.SetActive(true);
            }
            else
            {
                pair.gameObject.SetActive(false);
            }
        }
    }

    public ZoneType GetCurrentZone()
    {
        if (_zonesEntered.Count > 0)
        {
            return _zonesEntered[_zonesEntered.Count-1];
        }
        // An empty stack reports DEFAULT.
        return ZoneType.DEFAULT;
    }

    [System.Serializable]
    public class ZoneObjectPair
    {
        public ZoneType zoneType;
        public GameObject gameObject;
    }
}
