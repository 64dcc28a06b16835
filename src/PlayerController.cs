/*
 * Answers controller queries from the shared game input, gun and energy managers, and forwards
 * finisher calls to its FinisherManager, so code written against BaseController reads the real
 * player. Subclasses such as the intro controller override single queries.
 */
using UnityEngine;

public class PlayerController : BaseController
{
    public FinisherManager _finisherManager;

    public override bool GetButtonDown(string inputType)
    {
        return GameUtil.Input.GetButtonDown(inputType);
    }

    public override bool GetButton(string inputType)
    {
        return GameUtil.Input.GetButton(inputType);
    }
    public override bool GetButtonUp(string inputType)
    {
        return GameUtil.Input.GetButtonUp(inputType);
    }

    public override Vector2 GetInputDirection()
    {
        return GameUtil.Input.GetInputDirection();
    }
    public override bool CanShootGun()
    {
        return GameUtil.GunManager.CanShootGun();
    }

    public override void UseAmmo(int ammo)
    {
        // Ammo is taken from the shared gun manager.
        GameUtil.GunManager.ammo -= ammo;
    }
    public override bool JoystickAvailable()
    {
        return GameUtil.Input.JoystickAvailable();
    }
	/// <summary>
	/// Energy reads and writes go to the shared energy manager, not a per-character one.
	/// </summary>
	public override float energy { get { return GameUtil.EnergyManager.energy; } set { GameUtil.EnergyManager.energy = value; } }
    public override bool HasEnoughEnergy(float energyCost)
    {
        return GameUtil.EnergyManager.HasEnoughEnergy(energyCost);
    }
	public override bool freezeRegeneration { get { return GameUtil.EnergyManager.freezeRegeneration; } set { GameUtil.EnergyManager.freezeRegeneration = value; } }

    public override bool CanTriggerFinisher() { return _finisherManager.CanTriggerFinisher(); }
    public override void TriggerFinisher() { _finisherManager.TriggerFinisher(); }

    public override void AttachFxToPlayer() { _finisherManager.AttachFxToPlayer(); }
    public override void DetachFxFromPlayer() { _finisherManager.DetachFxFromPlayer(); }
    
    public override void DeactivateFxs()
    {
        // Only effects that are currently active in the finisher's registered list are switched
        // off.
        foreach (Transform tr in _finisherManager._registeredFX)
        {
            if (tr.gameObject.activeSelf)
            {
                tr.gameObject.SetActive(false);
            }
        }
    }
}
