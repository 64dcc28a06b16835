/*
 * When enabled, finds the closest target once and works out the shortest signed turn about z that
 * would point _baseDirection at it. Only the sign of that turn is kept. Each frame the object
 * turns at _rotationSpeed degrees per second in that fixed direction and never re-aims, so it
 * keeps turning past the target.
 */
using UnityEngine;

public class FixedDirectionRotateTowardsTarget : MonoBehaviour
{
    public ObjectTarget _target;
    public float _rotationSpeed;
    public Vector2 _baseDirection = Vector2.right;
    public Transform _rotationTarget;
    private float _rotationDirection;

    public float rotationSpeed
    {
        set
        {
            _rotationSpeed = value;
        }
    }

    private void OnEnable()
    {
        if(_rotationTarget == null)
        {
            _rotationTarget = transform;
        }
        var t = _target.GetClosestTarget(_rotationTarget, float.MaxValue);
        Quaternion rotation = Quaternion.FromToRotation(_baseDirection, t.transform.position - _rotationTarget.position);
        // Euler z difference, wrapped into -180..180.
        float shortestRotationTowardsTarget = Mathf.DeltaAngle(_rotationTarget.transform.rotation.eulerAngles.z, rotation.eulerAngles.z);
        // Mathf.Sign returns 1 for zero, so a target already in line gives a counter-clockwise
        // turn.
        _rotationDirection = Mathf.Sign(shortestRotationTowardsTarget);
    }

	void Update ()
    {
        if(_rotationSpeed == 0)
        {
            return;
        }
        _rotationTarget.Rotate(Vector3.forward, _rotationDirection * _rotationSpeed * Time.deltaTime);
	}
}
