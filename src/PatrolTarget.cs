using UnityEngine;

public class PatrolTarget : ObjectTarget {
    public string _tag;

	private GameObject[] _targets;
	
	private GameObject _lastTarget;
	
	public override GameObject GetTarget() {
		if (_targets == null) {
			// The tag lookup happens once; objects tagged later are never seen.
			_targets = GameObject.FindGameObjectsWithTag(_tag);
		}
		// The integer Random.Range excludes the upper bound, so every index is valid.
		return _targets[Random.Range(0, _targets.Length)];
	}

	public override GameObject GetClosestTarget(Transform requestSource, float maxDistance) {
        if (_targets == null) {
            _targets = GameObject.FindGameObjectsWithTag(_tag);
        }

        // Squared distances avoid square roots. float.MaxValue squared becomes infinity, so the
        // default lets every target through.
        float sqrMaxDistance = maxDistance * maxDistance;
        float minDistance = float.MaxValue;
        GameObject closestObj = null;

        foreach (GameObject curTarget in _targets) {
            float dist = (curTarget.transform.position - requestSource.position).sqrMagnitude;
            if (dist < minDistance && dist < sqrMaxDistance) {
                // A target with the same name as the last pick is skipped, so repeated calls
                // alternate; a lone target is always picked. The result is null if nothing else is
                // in range.
                if (_lastTarget == null) {
                    _lastTarget = curTarget;
                    minDistance = dist;
                    closestObj = curTarget;
                } else if (_lastTarget.name != curTarget.name || _targets.Length == 1) {
                    minDistance = dist;
                    closestObj = curTarget;
                }
            }
        }

        _lastTarget = closestObj;

        return closestObj;
    }
}
