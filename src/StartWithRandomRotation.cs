/*
 * Sets a random z rotation between -_randomAngle and +_randomAngle degrees at start and on every
 * later enable. It rotates _target, or this object when no target is set.
 */
using UnityEngine;

public class StartWithRandomRotation : MonoBehaviour
{
    public Transform _target;
    public float _randomAngle = 180;

    private bool _isInitialized;

    private void Start()
    {
        ApplyRotation();
        // OnEnable runs before Start on first activation, so this flag keeps the object from being
        // rotated twice.
        _isInitialized = true;
    }

    private void OnEnable()
    {
        if (_isInitialized == true)
        {
            ApplyRotation();
        }
    }

    private void ApplyRotation()
    {
        if (_target == null)
        {
            // An angle of 180 with a value of 0.75 gives 90 degrees; the world rotation is
            // replaced.
            transform.rotation = Quaternion.AngleAxis(2 * _randomAngle * Random.value - (_randomAngle), Vector3.forward);            
        }
        else
        {
            _target.rotation = Quaternion.AngleAxis(2 * _randomAngle * Random.value - (_randomAngle), Vector3.forward);
        }
    }
}
