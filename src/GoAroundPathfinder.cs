/*
 * Steers around obstacles: a circle cast toward the destination finds the first solid hit that the
 * reference collider does not ignore, then four detour points are ranked and the first with a
 * clear line from the origin becomes the target. The full check runs only when the refresh timer
 * is at zero, and other calls return the cached result. Each result is remembered so later
 * rankings lean toward the same side.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoAroundPathfinder : BasePathfinder {
    public LayerType[] _layersToAvoid;

    public float _avoidanceDistance = 5;
    public float _raySize = 1;

    private List<Vector2> _potentialDestinations = new List<Vector2>();

    private Vector2 _lastDestination;

    private float _maxRefreshTime = .1f;
    private float _maxRefreshTimer;
    private bool _hasCachedResult;
    private Vector2 _cachedResult = Vector2.zero;

    private void OnEnable () {
        _maxRefreshTimer = Random.value * _maxRefreshTime; // Randomize beginning to avoid doing all calcs at the same time;
        // Until a fresh computation happens, throttled calls fall back to the raw destination.
        _hasCachedResult = false;
    }

    public override Vector2 CalculateTargetPoint(Vector2 origin, Vector2 destination, Collider2D referenceCollider) {

        // The timer is exactly zero only after it wraps, so a randomized start usually waits for
        // the first wrap.
        if (_maxRefreshTimer == 0) {

            Vector2 direction = destination - origin;
            int targetL = 0;

            foreach (LayerType curLayer in _layersToAvoid) {
                // Builds a bitmask from layer indices, e.g. layers 8 and 9 give 256 + 512 = 768.
                targetL += 1 << (int) curLayer;
            }

            // The cast length is capped at the avoidance distance and shortened by the radius so
            // the circle's leading edge stops near the destination.
            RaycastHit2D[] forwardHits = Physics2D.CircleCastAll(origin, _raySize, direction, Mathf.Min(_avoidanceDistance, direction.magnitude) - _raySize, targetL);
            foreach (RaycastHit2D hit in forwardHits) {
                if (hit.collider != null && !hit.collider.isTrigger && !Physics2D.GetIgnoreCollision(referenceCollider, hit.collider)) {

                    _potentialDestinations.Clear();

                    // Perpendicular to the hit normal, so it runs along the obstacle surface; both
                    // signs are tried from the origin.
                    Vector2 to45Left = new Vector2(-hit.normal.y, hit.normal.x) * _avoidanceDistance;
                    _potentialDestinations.Add(origin + to45Left);
                    _potentialDestinations.Add(origin - to45Left);

                    // Sideways offsets from the hit point, perpendicular to the travel direction.
                    Vector2 to90 = new Vector2(-direction.y, direction.x).normalized * _avoidanceDistance;
                    _potentialDestinations.Add(hit.point + to90);
                    _potentialDestinations.Add(hit.point - to90);

                    if (_lastDestination == Vector2.zero) {
                        _lastDestination = destination;
                    }

                    // Ranked by squared distance to the destination, scaled by up to 25% by the
                    // angle to the previous target: a candidate aligned with it gets factor 0.75,
                    // an opposite one 1.25.
                    foreach (Vector2 potentialDestination in _potentialDestinations.OrderBy(a => (destination - a).sqrMagnitude * (1f - .25f * Vector2.Dot((a - origin).normalized, (_lastDestination - origin).normalized)))) {
                        RaycastHit2D[] sanityHits = Physics2D.LinecastAll(origin, potentialDestination, targetL);
                        bool foundDest = true;
                        foreach (RaycastHit2D sanityHit in sanityHits) {
                            if (sanityHit.collider != null && !sanityHit.collider.isTrigger && !Physics2D.GetIgnoreCollision(referenceCollider, sanityHit.collider)) {
                                foundDest = false;
                                break;
                            }
                        }
                        if (foundDest) {
                            destination = potentialDestination;
                            break;
                        }
                    }

                    foreach (Vector2 potentialDestination in _potentialDestinations) {
                        Debug.DrawLine(origin, potentialDestination, potentialDestination == destination ? Color.green : Color.red);
                    }

                    // Only the first blocking hit is handled; if no candidate has a clear line,
                    // the destination stays unchanged.
                    break;
                }
            }

            _lastDestination = destination;
            _cachedResult = destination;
            _hasCachedResult = true;
        } else {
            destination = _hasCachedResult ? _cachedResult : destination;
        }

        _maxRefreshTimer += Time.deltaTime;

        // If called once per frame at 60 fps with the 0.1 s refresh, about one call in seven
        // recomputes.
        if (_maxRefreshTimer > _maxRefreshTime) {
            _maxRefreshTimer = 0;
        }

        return destination;
    }
}
