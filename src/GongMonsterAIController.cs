/*
 * Drives a monster by answering controller queries from the closest target's position, refreshed
 * every 0.35 seconds, so it heads toward the target, attacks when near and jumps when the target
 * is above. Jump presses also follow the game input's RangedAttack and a small random chance per
 * query. Jump always reads as held, no button reads as released, and energy calls forward to its
 * own energy manager.
 */
using UnityEngine;

public class GongMonsterAIController : BaseController
{
    public ObjectTarget _target;
    public Rigidbody2D _rigidbody;
    public PhysicsManager _physicsManager;
    public EnergyManager _energyManager;

    /// <summary>
    /// Property over _rangeJumpOdd, the chance per query of a random jump.
    /// </summary>
    public float rangeJumpOdd
    {
        get
        {
            return _rangeJumpOdd;
        }
        set
        {
            _rangeJumpOdd = value;
        }
    }

    public float _attackRange = 3f;
    public float _jumpCheck = 3f;
    public float _rangeJumpOdd = .01f;

    private Vector2 _targetPosition;
    private float _lastDodgeTime;

    public void Start()
    {
        InvokeRepeating("UpdateTargetPosition", 0f, 0.35f);
    }
    public void UpdateTargetPosition()
    {
        _targetPosition = _target.GetClosestTarget(transform, float.MaxValue).transform.position;
    }
    public override bool GetButtonDown(string inputType)
    {


        if (inputType == "Attack")
        {
            Vector2 diffVector = _targetPosition - _rigidbody.position;
            // Attacks within range, or when within 1 unit horizontally with the target more than 7
            // units below.
            if (diffVector.magnitude < _attackRange ||
                Mathf.Abs(diffVector.x) < 1f && diffVector.y < -7f)
            {
                return true;
            }
        }
        if (inputType == "Jump")
        {
            // Jumps are only reported while upward speed is at most 0.2.
            if (_rigidbody.velocity.y <= 0.2f)
            {
                if (_targetPosition.y - _rigidbody.position.y > _jumpCheck ||
                    GameUtil.Input.GetButton("RangedAttack"))
                {
                    return true;
                }
                else
                {
                    // Random.value lies in [0,1], so with 0.01 about one query in 100 jumps, and
                    // only if the target is beyond attack range horizontally.
                    if (Random.value < _rangeJumpOdd)
                    {
                        if (Mathf.Abs(_targetPosition.x - _rigidbody.position.x) > _attackRange)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }
    public override bool GetButton(string inputType)
    {
        if (inputType == "Jump")
        {
            return true;
        }
        return false;
    }
    public override bool GetButtonUp(string inputType)
    {
        return false;
    }

    public override Vector2 GetInputDirection()
    {
        Vector2 diffVector = _targetPosition - _rigidbody.position;
        // Against a wall with the target above, the direction points up with a slight push into
        // the wall; otherwise it is the unit vector to the target.
        if (_physicsManager.isTouchingLeftWall && diffVector.x < 1f && diffVector.y > 0f)
        {
            return new Vector2(-.1f, 1f);
        }
        else if (_physicsManager.isTouchingRightWall && diffVector.x > -1f && diffVector.y > 0f)
        {
            return new Vector2(.1f, 1f);
        }

        return diffVector.normalized;
    }

    public override float energy { get { return _energyManager.energy; } set { _energyManager.energy = value; } }
    public override bool HasEnoughEnergy(float energyCost)
    {
        return _energyManager.HasEnoughEnergy(energyCost);
    }
    public override bool freezeRegeneration { get { return _energyManager.freezeRegeneration; } set { _energyManager.freezeRegeneration = value; } }
}
