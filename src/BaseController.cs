/*
 * Supplies neutral defaults for input, ammo, energy, finisher and effect hooks that concrete
 * controllers override: button queries and JoystickAvailable report false, the direction is zero,
 * CanShootGun and HasEnoughEnergy allow the action, and the property setters and void hooks do
 * nothing. The joystick queries pass through GetButton or GetButtonDown only after
 * JoystickAvailable returns true. A subclass must therefore override JoystickAvailable as well as
 * the button methods before joystick presses are ever reported.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
    public virtual bool GetButtonDown(string inputType)
    {
        return false;
    }

    public virtual bool GetButton(string inputType)
    {
        return false;
    }

    public virtual bool GetButtonUp(string inputType)
    {
        return false;
    }

    public virtual Vector2 GetInputDirection()
    {
        return Vector2.zero;
    }

    public virtual bool CanShootGun()
    {
        return true;
    }

    // this is used by gun scripts to signfiy that the gun has been fired
    public virtual void UseAmmo(int ammo)
    {
    }

    /// <summary>
    /// The setter discards the value, so a write followed by a read still gives 0 unless a subclass
    /// overrides both accessors.
    /// </summary>
    public virtual float energy
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    public virtual bool freezeRegeneration
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    public virtual bool HasEnoughEnergy(float energyCost)
    {
        return true;
    }

    /// <summary>
    /// With the base JoystickAvailable this always returns false, whatever GetButton would say.
    /// </summary>
    public virtual bool GetJoystickButton(string type)
    {
        if (!JoystickAvailable())
        {
            return false;
        }
        return GetButton(type);
    }

    public virtual bool GetJoystickButtonDown(string type)
    {
        if (!JoystickAvailable())
        {
            return false;
        }
        return GetButtonDown(type);
    }

    public virtual bool JoystickAvailable()
    {
        return false;
    }

    // only for player controller
    public virtual bool CanTriggerFinisher()
    {
        return false;
    }

    public virtual void TriggerFinisher()
    {
    }

    public virtual void AttachFxToPlayer()
    {

    }

    public virtual void DetachFxFromPlayer()
    {

    }

    public virtual void DeactivateFxs()
    {

    }
}
