/*
 * Steers a Rigidbody2D toward the closest target from _target at a constant speed. On its first
 * physics step it records the body's speed and heading. After that, each step turns the heading
 * toward the target by at most rotationSpeed degrees per second, never farther than
 * _maximumAngleChange from the first heading, and keeps the recorded speed. Start randomizes both
 * turn limits, and the turn rate is multiplied while the target is farther than
 * _enhancedSpeedRange.
 */
using UnityEngine;

public class SetVelocityTowardTarget : MonoBehaviour {

    public ObjectTarget _target;
    public Rigidbody2D _rigidBody;
    public float _rotationSpeed;
    public float _maximumAngleChange = 360f;
    public float _enhancedSpeedModifier = 1f;
    public float _enhancedSpeedRange = -1f;
    public float _startRandomness;

    private float _initialSpeed;
    private Vector2 _initialDirection;
    private Quaternion _initialRotation;

	void Start()
	{
        // Multiplies by a random factor between 1 - r and 1 + r, e.g. r = 0.2 with a speed of 90
        // gives 72 to 108.
        _rotationSpeed *= Mathf.Lerp(1 - _startRandomness, 1 + _startRandomness, Random.value);
        _maximumAngleChange *= Mathf.Lerp(1 - _startRandomness, 1 + _startRandomness, Random.value);
	}

	void FixedUpdate ()
	{
        Vector2 velocityDirection = _rigidBody.velocity.normalized;

        // A zero direction marks that the first heading and speed have not been recorded yet.
        if (_initialDirection == Vector2.zero)
        {
            _initialDirection = velocityDirection;
            _initialSpeed = _rigidBody.velocity.magnitude;
            _initialRotation = Quaternion.FromToRotation(Vector3.forward, velocityDirection);
        }

        Vector2 targetPosition = _target.GetClosestTarget(transform, float.MaxValue).transform.position;
        Vector2 targetDirection = targetPosition - _rigidBody.position;

        float rotationSpeed = _rotationSpeed;
        // The default of -1 turns the range boost off.
        if (_enhancedSpeedRange > -1)
        {
            if (targetDirection.sqrMagnitude > _enhancedSpeedRange * _enhancedSpeedRange)
            {
                rotationSpeed = _rotationSpeed * _enhancedSpeedModifier;
            }
        }

        Vector2 newDirection = targetDirection.normalized;

        // Headings are rotations of the forward axis, so RotateTowards can limit the turn in
        // degrees.
        Quaternion oldRotation = Quaternion.FromToRotation(Vector3.forward, velocityDirection);
        Quaternion newRotation = Quaternion.FromToRotation(Vector3.forward, newDirection);
        // Clamps the wanted heading to within _maximumAngleChange degrees of the first heading.
        newRotation = Quaternion.RotateTowards(_initialRotation, newRotation, _maximumAngleChange);

        Quaternion finalRotation = Quaternion.RotateTowards(oldRotation, newRotation, rotationSpeed * Time.deltaTime);

        // Speed is set back to the first magnitude every step, so only the direction changes.
        _rigidBody.velocity = ((Vector2)(finalRotation * Vector3.forward)).normalized * _initialSpeed;
	}
}
