/*
 * Keeps a beam gun firing while the attack button is held. After the base gun logic each frame, it
 * slows the inherited lunge speed on the ground and ends once release is allowed and the button is
 * up. While shooting, it drains energy at a fixed rate until energy runs out. The flags are reset
 * before base initiation so events from a previous shot do not carry over.
 */
using UnityEngine;

/// <summary>
/// Player beam gun behaviour.
/// </summary>
public class PlayerBeamGunBehaviour : PlayerGunAttackBehaviour
{
    #region Fields

    public float _energyDrainRate = 35f;
    public float _slowestSpeed = 4f;
    public float _decceleration = 30f;

    private bool _canRelease = false;
	private bool _isShooting = false;

    private float _energyDrainTimer = 0f;

    #endregion Fields

    #region Unity Methods

    protected override void InitiateInternal()
    {
        _canRelease = false;
        _isShooting = false;
        _energyDrainTimer = 0f;

        base.InitiateInternal();
    }

    protected override void TerminateInternal()
    {
        base.TerminateInternal();
    }

    protected override void ExecuteInternal()
    {
        base.ExecuteInternal();

        if (_manager.physicsManager.isGrounded &&
            Mathf.Abs(_attackHorizontalSpeed) > _slowestSpeed)
        {
            // Example: speed 10, _decceleration 30 and deltaTime 0.1 give max(4, 10 - 3) = 7. The
            // speed keeps its sign and never drops below _slowestSpeed.
            _attackHorizontalSpeed = Mathf.Sign(_attackHorizontalSpeed) * Mathf.Max(_slowestSpeed, Mathf.Abs(_attackHorizontalSpeed) - (_decceleration * Time.deltaTime));
        }

        if (_canRelease && !_manager._controller.GetButton(GetAttackInput()))
        {
            Terminate();
        }
		else if (_isShooting)
        {
			// Each time the accumulator reaches 1, one _energyCost is taken, so roughly
			// _energyDrainRate deductions happen per second, but at most one per frame.
			_energyDrainTimer += Time.deltaTime*_energyDrainRate; //accumulate for draining based on rate
			
			if (_energyDrainTimer >= 1f)
            {
				_energyDrainTimer -= 1f; //strip off the integer to drain by
				
				// Energy is checked before subtracting, so the last deduction can push energy
				// below zero; the beam then stops at the next drain step.
				if (_manager._controller.energy > 0f)
                {
					_manager._controller.energy -= _energyCost;
				}
				else
                {
					Terminate();
				}
			}
		}
    }

	protected override void EventTriggered(string eventName, string eventArg)
    {
		if (eventName == "CanRelease") 
        {
			_canRelease = true;
		}
		else if( eventName == "UseAmmo" )
        {
			_isShooting = true;
		}
		base.EventTriggered(eventName, eventArg);
	}

    #endregion Unity Methods
}
