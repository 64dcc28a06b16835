/*
 * Scales the shared energy regeneration delay by the modifier while enabled, and divides it back
 * out when disabled.
 */
using UnityEngine;

public class ModifyEnergyRegenDelayOnEnable : MonoBehaviour 
{
    public float _energyRegenDelayModifier = 0.33f;

    void OnEnable()
    {
        GameUtil.EnergyManager._energyRegenDelay *= _energyRegenDelayModifier;
    }

    void OnDisable()
    {
        GameUtil.EnergyManager._energyRegenDelay /= _energyRegenDelayModifier;
    }
}
