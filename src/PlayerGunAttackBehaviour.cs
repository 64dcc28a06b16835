/*
 * Ranged attack on the RangedAttack input that needs ammo and energy. Each frame it swaps an air
 * or ground suffix onto its animation while keeping playback time across the swap. Animation
 * events spend ammo and energy once per shot, move priority for movement, and let landing make it
 * interruptible.
 */
using UnityEngine;

public class PlayerGunAttackBehaviour : PlayerAttackBehaviour
{
    public float _energyCost = 30.0f;
    public string _airSuffix;
    public string _groundSuffix;
    public int _movementPriority = 19; 

    private bool _groundedOnce;
    private bool _interruptOnLand;
    private bool _usedAmmo;

    protected override void InitiateInternal()
    {
        _groundedOnce = false;
        _interruptOnLand = false;
        _usedAmmo = false;
        // Flags reset for each shot, and the suffix is settled before base initiation runs.
        UpdateAnimationState();

        base.InitiateInternal();
    }

    private void UpdateAnimationState()
    {
        string newState = RemoveSuffixes(_animationName);

        // Once grounded, the ground suffix stays even after leaving the ground. On later calls
        // after a CanInterruptOnLand event, priority is raised to _interruptablePriority. For
        // example, a shot started in the air gets the air suffix, switches to ground on landing,
        // and is raised one frame later.
        if (!_groundedOnce)
        {
            if (_manager.physicsManager.isGrounded)
            {
                newState += _groundSuffix;
                _groundedOnce = true;
            }
            else
            {
                newState += _airSuffix;
            }
        }
        else
        {
            if (_interruptOnLand && _priority < _interruptablePriority)
            {
                _priority = _interruptablePriority;
            }
            
            newState += _groundSuffix;
        }

        _animationName = newState;
    }

    protected override bool UsePreviousAnimationTime(string lastAnimationName)
    {
        // Comparing bare names lets an air-to-ground swap keep the playback position instead of
        // restarting.
        return RemoveSuffixes(lastAnimationName) == RemoveSuffixes(_animationName);
    }

    private string RemoveSuffixes(string animationName)
    {
        if (animationName.EndsWith(_airSuffix)) { animationName = animationName.Replace(_airSuffix, string.Empty); }
        if (animationName.EndsWith(_groundSuffix)) { animationName = animationName.Replace(_groundSuffix, string.Empty); }

        return animationName;
    }

    protected override void ExecuteInternal()
    {
        // The suffix is stripped for the base update, then the current one is reapplied.
        _animationName = RemoveSuffixes(_animationName);
        base.ExecuteInternal();
        UpdateAnimationState();
    }

    protected override float ApplyKnockBackModifier()
    {
        return GameUtil.GunManager.playerGunKnockBackModifier;
    }

    protected override float modifiedHorizontalMovementTime
    {
        get { return _horizontalMovementTime * GameUtil.GunManager.gunHorizontalMovementModifier; }
    }

    protected override bool CheckAttackCondition()
    {
        if(base.CheckAttackCondition())
        {
            if (_manager._controller.CanShootGun())
            {
                return true;
            }
            else
            {
                // Out-of-ammo feedback plays each time the input check passes without ammo.
                _audioManager.PlaySound("OutOfAmmo");
                GameUtil.DynamicTextManager.DisplayText(GameUtil.LocalizeText("Global.Gun.OutOfAmmo"), 1.0f, false);
            }
        }

        return false;
    }

    protected override bool AllowUpwardMomentum()
    {
        // Upward momentum is blocked only while priority equals the interruptable value.
        return _priority != _interruptablePriority;
    }

    protected override float GetDeccelerationSpeed()
    {
        // In the air, deceleration is a quarter of the base value; for example, base 40 gives 10.
        return _manager.physicsManager.isGrounded ? base.GetDeccelerationSpeed() : base.GetDeccelerationSpeed() * 0.25f;
    }

    protected override string GetAttackInput()
    {
        return "RangedAttack";
    }

    public override bool CanExecute()
    {
        return base.CanExecute() && _manager._controller.HasEnoughEnergy(_energyCost);
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        // _usedAmmo makes UseAmmo charge ammo and energy only once per shot.
        if (!_usedAmmo && eventName == "UseAmmo")
        {
            _manager._controller.UseAmmo(1);
            _manager._controller.energy -= _energyCost;
            _usedAmmo = true;
        }
        else if (eventName == "CanInterruptOnLand")
        {
            _interruptOnLand = true;
        }
        else if (eventName == "StartMovement")
        {
            _priority = _movementPriority;
        }
        else if (eventName == "StopMovementPriority")
        {
            // This only raises priority back to the initial value; a higher priority is kept.
            if (_priority < _initialPriority)
            {
                _priority = _initialPriority;
            }
        }

        base.EventTriggered(eventName, eventArg);
    }
}
