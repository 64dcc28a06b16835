/*
 * Stops the assigned particle system each time this component is enabled.
 */
using UnityEngine;

public class StopParticleSystemOnEnable : MonoBehaviour {
    public ParticleSystem _particleSystem;
    
    void OnEnable()
    {
        _particleSystem.Stop();
    }
}
