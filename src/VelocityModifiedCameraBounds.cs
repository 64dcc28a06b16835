/*
 * Each frame, sets the inherited _cameraSpeedModifier by where the closest target's speed falls
 * between _minVelocity and _maxVelocity, mapped onto the modifier range.
 */
using UnityEngine;

public class VelocityModifiedCameraBounds : CameraBounds
{
    public ObjectTarget _followObject;
    public float _minVelocity;
    public float _minSpeedModifier = 0.5f;
    public float _maxSpeedModifier = 2.0f;
    public float _maxVelocity = 10;
    
    void Update()
    {
        Rigidbody2D rigidbody = _followObject.GetClosestTarget(transform, float.MaxValue).GetComponent<Rigidbody2D>();

        // Mathf.Lerp clamps, so speeds outside the range give the end values. For example, with
        // 0..10 and 0.5..2, a speed of 5 gives 1.25.
        _cameraSpeedModifier = Mathf.Lerp(_minSpeedModifier, _maxSpeedModifier, (rigidbody.velocity.magnitude - _minVelocity) / (_maxVelocity - _minVelocity));
    }
}
