/*
 * Activates an object once the closest target's PhysicsManager reports grounded. That target is
 * found once at Start and is not updated.
 */
using UnityEngine;

public class EnableWhenTargetGrounded : MonoBehaviour
{
    public ObjectTarget _target;
    public GameObject _objectToEnable;
    private PhysicsManager _physicsManager;

    void Start()
    {
        _physicsManager = _target.GetClosestTarget(transform, float.MaxValue).GetComponentInChildren<PhysicsManager>();
    }

    void Update()
    {
        if (!_objectToEnable.activeSelf && _physicsManager.isGrounded)
        {
            _objectToEnable.SetActive(true);
        }
    }
}
