using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton holding the enabled hook points and the last point it picked.
/// </summary>
public class HookShotPointManager {

    private static HookShotPointManager _instance;

    private HashSet<HookShotPoint> _points = new HashSet<HookShotPoint>();

    private HookShotPoint _lastUsedPoint;

    public static HookShotPointManager GetInstance() {
        if (_instance == null) {
            _instance = new HookShotPointManager();
        }

        return _instance;
    }

    public void AddPoint(HookShotPoint point) {
        _points.Add(point);
    }

    public void RemovePoint(HookShotPoint point) {
        _points.Remove(point);
    }

    /// <summary>
    /// Picks the best point within maxDistance, weighing alignment with favoredDirection against
    /// closeness. Returns null when none qualifies.
    /// </summary>
    public HookShotPoint GetClosestPoint(Vector2 originPosition, Vector2 favoredDirection, float maxDistance) {
        float bestScore = float.MinValue;
        HookShotPoint closestPoint = null;
        foreach (var point in _points) {
            var pointPosition = (Vector2)point.transform.position;
            var currentDistance = Vector2.Distance(pointPosition, originPosition);
            if (currentDistance <= maxDistance) {
                // calculate how "aligned" the point is with the more restrictive axis of the input, favoring points within the same axis
                var dotProduct = favoredDirection != Vector2.zero ? Vector2.Dot((pointPosition - originPosition).normalized, favoredDirection) : 1;

                // Excludes points more than about 114 degrees away from the favored direction.
                if (dotProduct > -0.4f) {
                    // a higher score here will correspond to closer points; this will be added to the above dot product
                    var score = dotProduct + 0.5f * (1 - (currentDistance/maxDistance));

                    // punish the point we were targeting last, to prevent bouncing
                    if (point == _lastUsedPoint) {
                        score -= 0.5f;
                    }

                    if (score > bestScore) {
                        bestScore = score;
                        closestPoint = point;
                    }
                }
            }
        }

        // Stored even when null, which clears the penalty for the next call.
        _lastUsedPoint = closestPoint;

        return closestPoint;
    }


}
