using UnityEngine;

/// <summary>
/// An object (a group of platforms, a spawned hazard, ...) that can be used again only once its
/// cooldown has run out. The cooldown runs in game time (Time.time), whether the object is active
/// or not, so an object turned off after use comes back available on its own.
///
/// - IsAvailable() is true until the object is first put on cooldown, then again once the time set
///   has passed.
/// - ResetCooldown() starts the full _cooldown from now (the object has just been used).
/// - SetCooldown(seconds) makes it unavailable for the given seconds from now, whatever was left.
/// </summary>
public class BaseCooldownObject : MonoBehaviour
{
    public float _cooldown;

    private float _availableTime;

    public bool IsAvailable()
    {
        return Time.time >= _availableTime;
    }

    public void ResetCooldown()
    {
        SetCooldown(_cooldown);
    }

    public void SetCooldown(float cooldown)
    {
        _availableTime = Time.time + cooldown;
    }
}
