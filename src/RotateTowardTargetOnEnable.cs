/*
 * On enable, turns _rotationTarget (this transform if unset) so that _baseDirection points at the
 * closest target. On disable it resets the rotation to identity unless _keepRotationOnDisable is
 * set.
 */
using UnityEngine;
// used by walker; fuses and charges
public class RotateTowardTargetOnEnable : MonoBehaviour
{
    public ObjectTarget _target;
    public Transform _rotationTarget;

    public bool _keepRotationOnDisable;

    public Vector2 _baseDirection = Vector2.right;
    void Start()
    {
        if (_rotationTarget == null)
        {
            _rotationTarget = this.transform;
        }
    }

    void OnEnable()
    {
        if (_rotationTarget == null)
        {
            _rotationTarget = this.transform;
        }
        GameObject frontTarget = _target.GetClosestTarget(this.transform, float.MaxValue);
        Vector3 target = frontTarget.transform.position;

        // The cast to Vector2 drops the z offset, so only the offset in the plane counts.
        Quaternion fromTo = Quaternion.FromToRotation(_baseDirection, (Vector2)(target - this.transform.position));

        // A step of 1000 degrees is more than any rotation needs, so this snaps straight to the
        // target angle.
        _rotationTarget.rotation = Quaternion.RotateTowards(_rotationTarget.rotation, fromTo, 1000.0f);
    }

    void OnDisable()
    {
        if (!_keepRotationOnDisable)
        {
            _rotationTarget.rotation = Quaternion.identity;
        }
    }
}
