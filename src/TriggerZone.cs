/*
 * Tracks each entering rigidbody only once, even when it has several colliders, and notifies every
 * ZoneManager under it with this zone's type and default flag. The exit of any collider belonging
 * to a tracked body notifies its managers and untracks it. Disabling the zone sends exits to all
 * tracked bodies that still exist and then forgets them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trigger zone that calls ZoneEnter and ZoneExit on entering/exiting
/// objects that have ZoneManagers.
/// </summary>
public class TriggerZone : MonoBehaviour {

    public ZoneType _zoneType;
    public bool _isDefaultLevelZone;

    private List<Rigidbody2D> _affectedRB =
        new List<Rigidbody2D>();

    void OnDisable()
    {
        foreach (Rigidbody2D body in _affectedRB)
        {
            // Bodies destroyed while inside are skipped.
            if (body != null)
            {
                ZoneManager[] managers =
                    body.transform.GetComponentsInChildren<ZoneManager>();
                foreach (ZoneManager zm in managers)
                {
                    zm.ExitZone(_zoneType);
                }
            }
        }
        _affectedRB.Clear();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Colliders are grouped by their rigidbody, and colliders without one are ignored.
        Rigidbody2D body = collider.GetComponentInParent<Rigidbody2D>();

        // The Contains check stops a second collider of the same body from entering the zone
        // twice.
        if (body != null && !_affectedRB.Contains(body))
        {
            ZoneManager[] managers =
                body.transform.GetComponentsInChildren<ZoneManager>();
            foreach (ZoneManager zm in managers)
            {
                zm.EnteredZone(_zoneType, _isDefaultLevelZone);
            }
            _affectedRB.Add(body);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        Rigidbody2D body = collider.GetComponentInParent<Rigidbody2D>();

        if (body != null && _affectedRB.Contains(body))
        {
            ZoneManager[] managers =
                body.transform.GetComponentsInChildren<ZoneManager>();
            foreach (ZoneManager zm in managers)
            {
                zm.ExitZone(_zoneType);
            }
            _affectedRB.Remove(body);
        }
    }
}
