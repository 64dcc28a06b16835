/*
 * Each frame, shows an object only while this transform's rotated right axis points at the closest
 * target.
 */
using UnityEngine;

public class EnableIfAlignedWith : MonoBehaviour {
    public ObjectTarget _target;
    public GameObject _objectToEnable;
    public float _tolerance = 0.1f;

    void Update() {
        GameObject player = _target.GetClosestTarget(transform);
        // The dot product of two unit vectors is the cosine of the angle between them. With
        // tolerance 0.1 the cosine must exceed 0.9, which is within about 26 degrees.
        float angle = Vector2.Dot(transform.rotation * Vector3.right, (player.transform.position - transform.position).normalized);

        _objectToEnable.SetActive(1.0f - angle < _tolerance);
    }
}
