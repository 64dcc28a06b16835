using UnityEngine;

// Used for certain RotateTowardTargetStates
// _rotationTarget default to gameobject if not assigned in inspector
// does not use a raycast to check for obstacles;
// the sprite will rotate towards the target using the starting cardinal rotation as a base
// e.g. 0 degree is cardinal right, 180 degree is cardinal left, etc..

public class RotateTowardTarget : MonoBehaviour {

    public ObjectTarget _target;
    public float _rotationSpeed;
    public Transform _rotationTarget;
    public Vector2 _baseDirection = Vector2.right;
    public bool _resetRotationOnDisable = true;

    public float rotationSpeed
    {
        set
        {
            _rotationSpeed = value;
        }
    }

    void Start () {
        if (_rotationTarget == null)
        {
            _rotationTarget = this.transform;
        }
    }
	

    void Update() {
        // A speed of zero disables tracking entirely, including the target lookup.
        if(_rotationSpeed == 0.0f)
        {
            return;
        }
        GameObject target = _target.GetClosestTarget(this.transform, float.MaxValue);

        // The rotation is measured from _baseDirection, so a sprite authored facing left needs
        // (-1, 0).
        Quaternion fromTo = Quaternion.FromToRotation(_baseDirection, target.transform.position - this.transform.position);
        _rotationTarget.rotation = Quaternion.RotateTowards(_rotationTarget.rotation, fromTo, _rotationSpeed * Time.deltaTime);
    }

    void OnDisable()
    {
        if (_resetRotationOnDisable)
        {
            // Resets to identity rather than to the starting rotation.
            _rotationTarget.rotation = Quaternion.identity;
        }
    }
}
