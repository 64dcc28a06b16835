/*
 * While enabled, registers with the nearest PhysicsManager up the hierarchy, and unregisters when
 * disabled, so its factors apply only while active.
 */
using UnityEngine;

public class PhysicsModifier : MonoBehaviour
{
    public float _speedModifier = 1;
    public float _internalImpulseModifier = 1;
    public float _externalImpulseModifier = 1;
    public float _maxSpeedChange = 0f;

    PhysicsManager _physicsManager;

    void OnEnable()
    {
        if(_physicsManager == null)
        {
            _physicsManager = GetComponentInParent<PhysicsManager>();
        }
        _physicsManager.AddModifier(this);
    }

    void OnDisable()
    {
        if(_physicsManager != null)
        {
            _physicsManager.RemoveModifier(this);
        }
    }
}
