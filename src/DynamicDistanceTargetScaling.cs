/*
 * Every frame, scales the listed objects uniformly by their 2D distance to the closest target,
 * from the minimum size up to full size.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicDistanceTargetScaling : MonoBehaviour
{
    public ObjectTarget _target;
    public List<GameObject> _objectsToScale = new List<GameObject>();
    public float _minDistance = 10f;
    public float _maxDistance = 30f;
    public float _minSize = 0.2f;

    void Update () 
    {
        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
        float scale = ((Vector2)(target.transform.position - transform.position)).magnitude;
        // Example: distances 10 and 30 with minimum size 0.2 give 0.6 at distance 20; 10 or less
        // gives 0.2, and 30 or more gives 1.
        scale = _minSize + (1f - _minSize) * Mathf.Clamp((scale - _minDistance) / (_maxDistance - _minDistance), 0f, 1f);
        for (int i = 0; i < _objectsToScale.Count; i++)
        {
            _objectsToScale[i].transform.localScale = Vector3.one * scale;
        }
    }
}
