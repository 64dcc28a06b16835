/*
 * Drives a character by answering the controller's button and direction queries from the distance
 * to the closest target instead of from a device. The target position is refreshed every 0.35
 * seconds, and several answers also check what the game input reports for other buttons and the
 * player's last behaviour, so the clone's choices follow the player's actions. Energy and finisher
 * effects forward to its own managers, while finisher use is limited by a local cooldown.
 */
using UnityEngine;


public class ClonedEsheAIController : BaseController
{
    public ObjectTarget _target;
    public Rigidbody2D _rigidbody;
    public PhysicsManager _physicsManager;
    public EnergyManager _energyManager;
    public FinisherManager _finisherManager;

    private BehaviourManager _behaviourManager;

    public float _attackRange = 3f;
    public float _rangeAttackRange = 15f;
    public float _smashAttackMinRange = 5f;
    public float _smashAttackMaxRange = 10f;
    public float _jumpCheck = 3f;
    public float _dodgeDistance = 10f;

    public float _finisherCooldown = 10f;

    private Vector2 _targetPosition;
    private float _lastDodgeTime;
    private float _lastFinisherTime;

    public void Awake()
    {
        // The behaviour manager comes from the player object, not this character, so
        // isUsingSmashAttack reflects the player's last behaviour.
        _behaviourManager = GameUtil.PlayerObject.GetComponentInChildren <BehaviourManager>();
    }
    public void Start()
    {
        // Decisions use a target position that can be up to 0.35 seconds old.
        InvokeRepeating("UpdateTargetPosition", 0f, 0.35f);
    }
    public void UpdateTargetPosition()
    {
        _targetPosition = _target.GetClosestTarget(transform, float.MaxValue).transform.position;
    }
    public override bool GetButtonDown(string inputType)
    {
        bool isUsingSmashAttack = _behaviourManager._lastBehaviour is PlayerSlamAttackBehaviour;


        if (inputType == "Attack")
        {
            // Attack fires within _attackRange, or when horizontally close with the target more
            // than 7 units below; diff (1,-8) with range 3 fires.
            Vector2 diffVector = _targetPosition - _rigidbody.position;
            if (diffVector.magnitude < _attackRange || 
                Mathf.Abs(diffVector.x) < _attackRange && diffVector.y < -7f)
            {
                return true;
            }
        }
        if (inputType == "TriggerFinisher")
        {
            return true;
        }
        if (inputType == "Jump")
        {
            if (!_physicsManager.isTouchingWall)
            {
                // On the ground the target must be more than _jumpCheck above; in the air the
                // threshold is 0, so any target above triggers a jump once upward speed is at most
                // 0.2.
                float jumpCheck = !_physicsManager.isGrounded ? 0f : _jumpCheck;

                if (_rigidbody.velocity.y <= 0.2f)
                {
                    // A jump is also reported whenever the game input holds RangedAttack.
                    if (_targetPosition.y - _rigidbody.position.y > jumpCheck ||
                        GameUtil.Input.GetButton("RangedAttack"))
                    {
                        return true;
                    }
                }   
            }
            else
            {
                // On a wall, a jump is reported only if the target is horizontally within attack
                // range while the game input holds Attack.
                if (Mathf.Abs(_targetPosition.x - _rigidbody.position.x) < _attackRange &&
                    GameUtil.Input.GetButton("Attack"))
                {
                    return true;
                }
            }
        }
        if (inputType == "Dodge")
        {
            Vector2 dodge = _targetPosition - _rigidbody.position;

            // if jumping, do not dodge for a bit
            if (dodge.y > -3.5f && GameUtil.Input.GetButton("RangedAttack") ||
                _physicsManager.isTouchingWall)
            {
                return false;
            }

            // Dodges when the target is farther than _dodgeDistance horizontally, when Attack was
            // just pressed with the target within attack range, or during a player smash attack
            // with the target within 10 units.
            if (Mathf.Abs(dodge.x) > _dodgeDistance||
                GameUtil.Input.GetButtonDown("Attack") && dodge.magnitude < _attackRange ||
                isUsingSmashAttack && dodge.magnitude <= 10f)
            {
                return true;
            }
        }
        if (inputType == "RangedAttack")
        {
            if (!GameUtil.Input.GetButton("RangedAttack"))
            {
                Vector2 diffVector = _targetPosition - _rigidbody.position;
                // Fires when moving toward a target 15 to 30 units away (one to two times the
                // default range) and within 2 units vertically, or during a player smash attack
                // with the target beyond 10 units.
                if (Vector2.Dot(diffVector, _rigidbody.velocity) > 0f &&
                    diffVector.magnitude > _rangeAttackRange &&
                    diffVector.magnitude < _rangeAttackRange * 2f &&
                    Mathf.Abs(diffVector.y) < 2f ||
                    isUsingSmashAttack && diffVector.magnitude > 10f)
                {
                    return true;
                }
            }
        }
        if (inputType == "SmashAttack")
        {
            Vector2 diffVector = _targetPosition - _rigidbody.position;
            if (diffVector.magnitude < _smashAttackMaxRange)
            {
                // Within max range, smashes when the target is level but beyond min range, e.g.
                // (7,1) with defaults 5 and 10, or nearly straight above or below (|x| under
                // attack range, |y| over 5).
                if (Mathf.Abs(diffVector.x) > _smashAttackMinRange && Mathf.Abs (diffVector.y) < 2f
                    || Mathf.Abs (diffVector.x) < _attackRange && Mathf.Abs(diffVector.y) > 5f)
                {
                    return true;
                }
            }
        }

        return false;
    }
    public override bool GetButton(string inputType)
    {
        // Jump always reads as held, and GetButtonUp never reports a release.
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
	
    public override bool CanTriggerFinisher ()
    {
        // With the default 10 second cooldown a finisher needs more than 10 seconds since
        // TriggerFinisher; _lastFinisherTime starts at 0, so none in the first 10 seconds of game
        // time.
        return Time.time - _lastFinisherTime > _finisherCooldown;
    }
    public override void TriggerFinisher ()
    {
        _lastFinisherTime = Time.time;
    }

    public override void AttachFxToPlayer() { _finisherManager.AttachFxToPlayer(); }
    public override void DetachFxFromPlayer() { _finisherManager.DetachFxFromPlayer(); }

    public override void DeactivateFxs()
    {
        // Only effects that are currently active are switched off.
        foreach (Transform tr in _finisherManager._registeredFX)
        {
            if (tr.gameObject.activeSelf)
            {
                tr.gameObject.SetActive(false);
            }
        }
    }
}
