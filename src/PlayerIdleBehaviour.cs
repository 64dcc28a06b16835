/*
 * Idle state that slows the player with its own tunable deceleration.
 */
using UnityEngine;

public class PlayerIdleBehaviour : IdleBehaviour
{
    public float _deccelerationSpeed = 70.0f;

    protected override float GetDeccelerationSpeed()
    {
        return _deccelerationSpeed;
    }
}
