/*
 * Second jump in the air. It needs a fresh Jump press after _airTimeRequired seconds off the
 * ground, no wall contact, and an unspent charge. The charge is spent on start and restored by
 * landing, by a red melee hit the pawn deals, or by a PLAYER_REFRESH_DOUBLE_JUMP event. Starting
 * it also broadcasts an air-attack refresh.
 */
using UnityEngine;

public class PlayerDoubleJumpBehaviour : PlayerJumpBehaviour
{
    private float _airTimeTimer = 0.0f;
    private bool _canDoubleJump = true;

    public float _airTimeRequired = 1.0f;
    public float _maxInitialSideSpeedRatio = 0.75f;

    private void Start()
    {
        _manager.physicsManager.ReachedGround += ReachedGround;
        // This requires a Pawn under _objectRoot to hook damage refreshes.
        _objectRoot.GetComponentInChildren<Pawn>().DealtDamage += PawnDealtDamage;
        _manager.BehaviourEvent += RefreshDoubleJump;
    }

    public void FixedUpdate()
    {
        if (!_manager.physicsManager.isGrounded)
        {
            // Air time is counted in physics steps, so the requirement does not depend on frame
            // rate. It resets on every grounded step.
            _airTimeTimer += Time.fixedDeltaTime;
        }
        else
        {
            _airTimeTimer = 0.0f;
        }
    }

    protected override void ExecuteInternal()
    {
        base.ExecuteInternal();

        // The jump ends on the first grounded frame while it is still running.
        if (_manager.physicsManager.isGrounded && _isExecuting)
        {
            Terminate();
        }
    }

    protected override void InitiateInternal()
    {
        base.InitiateInternal();
        _canDoubleJump = false;

        _manager.TriggerBehaviourEvent(BehaviourEventType.PLAYER_REFRESH_AIR_ATTACK);
    }

    private void RefreshDoubleJump(BehaviourEventType behaviourEvent)
    {
        if (behaviourEvent == BehaviourEventType.PLAYER_REFRESH_DOUBLE_JUMP)
        {
            _canDoubleJump = true;
        }
    }

    protected override void SetInitialSpeed()
    {
        float inputSide = _manager._controller.GetInputDirection().x;
        float newSidewaySpeed = Mathf.Sign(inputSide) * _sidewaySpeed * _maxInitialSideSpeedRatio;
        // Vertical speed is divided by the body's gravityScale; for example, 10 with scale 2 gives
        // 5.
        float jumpSpeed = _jumpSpeed / _rbProxy.gravityScale;

        // No sideways input keeps current horizontal speed. Input opposing current motion replaces
        // it with the capped speed; this includes velocity.x 0 with left input, since
        // Mathf.Sign(0) is 1. Input along the motion keeps whichever is faster. For example,
        // _sidewaySpeed 8 and ratio 0.75 give 6: moving right at 10 with right input keeps 10, and
        // with left input gives -6.
        if (inputSide == 0)
        {
            _manager.physicsManager.ApplyInternalImpulse(new Vector2(_rbProxy.velocity.x, jumpSpeed), false);
        }
        else if (Mathf.Sign(inputSide) != Mathf.Sign(_rbProxy.velocity.x))
        {
            _manager.physicsManager.ApplyInternalImpulse(new Vector2(newSidewaySpeed, jumpSpeed), false);
        }
        else
        {
            _manager.physicsManager.ApplyInternalImpulse(new Vector2(Mathf.Max(Mathf.Abs(newSidewaySpeed), Mathf.Abs(_rbProxy.velocity.x)) * Mathf.Sign(inputSide), jumpSpeed), false);
        }
    }

    public void ReachedGround()
    {
        _canDoubleJump = true;
    }

    public void PawnDealtDamage(DamageDefine define, Pawn target)
    {
        if (define.IsDamageType(DamageType.RED_MELEE_ATTACK))
        {
            _canDoubleJump = true;
        }
    }

    public override bool CanExecute()
    {
        return _manager._controller.GetButtonDown("Jump") && _airTimeTimer >= _airTimeRequired && _canDoubleJump && !_manager.physicsManager.isTouchingWall;
    }
}
